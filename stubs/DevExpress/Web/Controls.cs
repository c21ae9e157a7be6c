// Stand-in for the DevExpress web controls (DevExpress.Web): label, text box, button, image, popup
// and loading panel as thin System.Web controls.
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DevExpress.Web
{
    public class ASPxLabel : Label
    {
    }

    public class ASPxImage : Image
    {
    }

    public class ASPxButton : Button
    {
    }

    /// <summary>
    /// A text input. Its type can be set through Attributes["type"] ("SingleLine", "Password"), and
    /// its text is always rendered as the input's value.
    /// </summary>
    public class ASPxTextBox : TextBox
    {
        protected override void Render(HtmlTextWriter writer)
        {
            string type = Attributes["type"] ?? (TextMode == TextBoxMode.Password ? "password" : "text");
            writer.AddAttribute(HtmlTextWriterAttribute.Type, type.ToLowerInvariant() == "singleline" ? "text" : type.ToLowerInvariant());
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
            foreach (string key in Attributes.Keys)
                if (key != "type") writer.AddAttribute(key, Attributes[key]);
            if (!Width.IsEmpty) writer.AddStyleAttribute(HtmlTextWriterStyle.Width, Width.ToString());
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    /// <summary>The content of a popup: its child controls.</summary>
    public class PopupControlContentControl : PlaceHolder
    {
    }

    /// <summary>
    /// A dialog over the page: rendered shown when ShowOnPageLoad is set in the request that
    /// renders it, and hidden otherwise (its content is still posted back).
    /// </summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class ASPxPopupControl : WebControl, INamingContainer
    {
        public string HeaderText { get; set; }

        /// <summary>Not kept across postbacks: a popup shows in the response of the request that asked for it.</summary>
        public bool ShowOnPageLoad { get; set; }

        public bool Modal { get; set; }

        protected override HtmlTextWriterTag TagKey => HtmlTextWriterTag.Div;

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Class, "dxpc");
            writer.AddStyleAttribute("display", ShowOnPageLoad ? "block" : "none");
            writer.AddStyleAttribute("position", "fixed");
            writer.AddStyleAttribute("top", "15%");
            writer.AddStyleAttribute("left", "50%");
            writer.AddStyleAttribute("transform", "translateX(-50%)");
            writer.AddStyleAttribute("background", "#fff");
            writer.AddStyleAttribute("border", "1px solid #888");
            writer.AddStyleAttribute("box-shadow", "0 4px 16px rgba(0,0,0,.3)");
            writer.AddStyleAttribute("z-index", "1000");
            writer.AddStyleAttribute("padding", "0 0 10px 0");
            base.AddAttributesToRender(writer);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            writer.AddStyleAttribute("background", "#dde4ee");
            writer.AddStyleAttribute("padding", "6px 10px");
            writer.AddStyleAttribute("font-weight", "bold");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.WriteEncodedText(HeaderText ?? "");
            writer.AddAttribute(HtmlTextWriterAttribute.Href, "#");
            writer.AddAttribute(HtmlTextWriterAttribute.Onclick, "this.closest('.dxpc').style.display='none';return false;");
            writer.AddStyleAttribute("float", "right");
            writer.AddStyleAttribute("text-decoration", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.A);
            writer.Write("&times;");
            writer.RenderEndTag();
            writer.RenderEndTag();
            writer.AddStyleAttribute("padding", "10px");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            base.RenderContents(writer);
            writer.RenderEndTag();
        }
    }

    /// <summary>A "loading" notice for slow postbacks.</summary>
    public class ASPxLoadingPanel : WebControl
    {
        public string Text { get => ViewState["Text"] as string ?? "Loading&hellip;"; set => ViewState["Text"] = value; }
        public bool Modal { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            writer.AddAttribute(HtmlTextWriterAttribute.Id, ClientID);
            writer.AddStyleAttribute("display", "none");
            writer.RenderBeginTag(HtmlTextWriterTag.Div);
            writer.Write(Text);
            writer.RenderEndTag();
        }
    }
}

namespace DevExpress.Web.Rendering
{
    /// <summary>The namespace of DevExpress's rendering classes; the site names none of them.</summary>
    internal static class RenderingNamespace
    {
    }
}
