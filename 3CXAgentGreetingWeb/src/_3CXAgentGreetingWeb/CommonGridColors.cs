/*
 * Paints the highlight areas of a DevExpress grid (selected and focused rows, title panel, header,
 * status bar, filter bar, footer and current pager number) in one colour taken from the settings.
 * Any failure is logged instead of thrown, so a bad setting never breaks the page.
 */
using System;
using DevExpress.Web;
using _3CXAgentGreeting.Shared;
using FenriTia.Common;
using FenriTia.Logging;

namespace _3CXAgentGreetingWeb
{
    public static class CommonGridColors
    {
        static FenriTiaApplicationBase app = new FenriTiaApplicationBase();

        static FenriTiaLogger AppLog => app.Logger;

        public static void CommonGridColor(ASPxGridView gridviewname)
        {
            try
            {
                string gridColor = MySettings.GridBackgroundColor;
                // An empty or blank setting leaves the grid's own styles untouched.
                if (!string.IsNullOrWhiteSpace(gridColor))
                {
                    // FromHtml takes a hex form such as "#1F4E79" or a colour name. An unparsable
                    // value throws here, before any style is assigned, so the grid keeps its
                    // defaults.
                    var gcolor = System.Drawing.ColorTranslator.FromHtml(gridColor);

                    gridviewname.Styles.SelectedRow.BackColor = gcolor;
                    gridviewname.Styles.TitlePanel.BackColor = gcolor;
                    gridviewname.Styles.Header.BackColor = gcolor;
                    gridviewname.Styles.StatusBar.BackColor = gcolor;
                    gridviewname.Styles.FilterBar.BackColor = gcolor;
                    gridviewname.Styles.Footer.BackColor = gcolor;
                    gridviewname.Styles.FocusedRow.BackColor = gcolor;
                    gridviewname.StylesPager.CurrentPageNumber.BackColor = gcolor;
                }
            }
            catch (Exception x)
            {
                AppLog.WriteError(FenriTiaLogger.FullError(x));
            }
        }
    }
}
