// Stand-in for the DevExpress web grid (DevExpress.Web.ASPxGridView): a table bound to a data
// source control by DataSourceID, with a form for new and edited rows, delete, custom command
// buttons, row selection and batch editing, all through plain postbacks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DevExpress.Web.Data;

namespace DevExpress.Web
{
    public delegate void ASPxGridViewCustomButtonCallbackEventHandler(object sender, ASPxGridViewCustomButtonCallbackEventArgs e);

    public class ASPxGridViewCustomButtonCallbackEventArgs : EventArgs
    {
        public ASPxGridViewCustomButtonCallbackEventArgs(int visibleIndex, string buttonID) { VisibleIndex = visibleIndex; ButtonID = buttonID; }
        public int VisibleIndex { get; }
        public string ButtonID { get; }
    }

    [ParseChildren(true)]
    public abstract class GridViewColumn
    {
        public string Caption { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        /// <summary>
        /// VisibleIndex is stored but never read: this stub renders data columns in collection
        /// order with the command column last, whereas DevExpress orders columns by VisibleIndex.
        /// </summary>
        public int VisibleIndex { get; set; }
    }

    public class GridViewDataColumn : GridViewColumn
    {
        public string FieldName { get; set; }
        public bool ReadOnly { get; set; }
    }

    public class GridViewDataTextColumn : GridViewDataColumn { }

    public class GridViewDataCheckColumn : GridViewDataColumn { }

    /// <summary>The items of a combo column's editor come from its own data source.</summary>
    public class ComboBoxProperties
    {
        /// <summary>
        /// Only DataSourceID exists here, and the editor lists the first field of each source row
        /// as both text and value; DevExpress's ComboBoxProperties also takes TextField and
        /// ValueField.
        /// </summary>
        public string DataSourceID { get; set; }
    }

    public class GridViewDataComboBoxColumn : GridViewDataColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ComboBoxProperties PropertiesComboBox { get; } = new ComboBoxProperties();
    }

    public class GridViewCommandColumnCustomButton
    {
        public string ID { get; set; }
        public string Text { get; set; }
    }

    public class GridViewCommandColumnCustomButtonCollection : List<GridViewCommandColumnCustomButton> { }

    public class GridViewCommandColumn : GridViewColumn
    {
        public bool ShowNewButton { get; set; }
        /// <summary>
        /// In this stub ShowNewButton also puts the single New link in the header, whereas in
        /// DevExpress it shows New in the command cells of the rows and only ShowNewButtonInHeader
        /// uses the header.
        /// </summary>
        public bool ShowNewButtonInHeader { get; set; }
        public bool ShowEditButton { get; set; }
        public bool ShowDeleteButton { get; set; }
        public bool ShowSelectCheckbox { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewCommandColumnCustomButtonCollection CustomButtons { get; } = new GridViewCommandColumnCustomButtonCollection();
    }

    public class GridViewColumnCollection : List<GridViewColumn> { }

    public enum GridViewEditingMode { Inline, EditForm, PopupEditForm, Batch }

    public class ASPxGridViewEditingSettings
    {
        public GridViewEditingMode Mode { get; set; } = GridViewEditingMode.EditForm;
    }

    /// <summary>
    /// Only the back colors of Header and SelectedRow are applied; the other styles and StylesPager
    /// are ignored, and there is no pager, so all rows render on one page, whereas DevExpress shows
    /// ten rows per page by default.
    /// </summary>
    public class ASPxGridViewStyles
    {
        public Style SelectedRow { get; } = new Style();
        public Style TitlePanel { get; } = new Style();
        public Style Header { get; } = new Style();
        public Style StatusBar { get; } = new Style();
        public Style FilterBar { get; } = new Style();
        public Style Footer { get; } = new Style();
        public Style FocusedRow { get; } = new Style();
    }

    public class ASPxGridViewPagerStyles
    {
        public Style CurrentPageNumber { get; } = new Style();
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class ASPxGridView : DataBoundControl, INamingContainer, IPostBackEventHandler, IPostBackDataHandler
    {
        private List<IDictionary<string, object>> rows;
        private readonly Dictionary<string, string> posted = new Dictionary<string, string>();
        private string[] postedSelection;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridViewColumnCollection Columns { get; } = new GridViewColumnCollection();

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public ASPxGridViewEditingSettings SettingsEditing { get; } = new ASPxGridViewEditingSettings();

        public ASPxGridViewStyles Styles { get; } = new ASPxGridViewStyles();
        public ASPxGridViewPagerStyles StylesPager { get; } = new ASPxGridViewPagerStyles();

        public string KeyFieldName { get; set; }

        public event ASPxGridViewCustomButtonCallbackEventHandler CustomButtonCallback;
        /// <summary>
        /// There are no RowInserted, RowUpdated or RowDeleted events here, unlike DevExpress, which
        /// raises them after the data source call.
        /// </summary>
        public event ASPxDataInsertingEventHandler RowInserting;
        public event ASPxDataUpdatingEventHandler RowUpdating;
        public event ASPxDataDeletingEventHandler RowDeleting;
        public event ASPxDataValidationEventHandler RowValidating;
        public event ASPxDataBatchUpdateEventHandler BatchUpdate;

        /// <summary>With a DataSourceID the grid always reads its data source; an object given here only asks for a rebind.</summary>
        public override object DataSource
        {
            get => base.DataSource;
            set
            {
                if (string.IsNullOrEmpty(DataSourceID)) base.DataSource = value;
                else RequiresDataBinding = true;
            }
        }

        private bool IsNewRowEditing { get => (bool)(ViewState["New"] ?? false); set => ViewState["New"] = value; }
        private string EditingKey { get => ViewState["Edit"] as string; set => ViewState["Edit"] = value; }
        private List<string> SelectedKeys { get => ViewState["Sel"] as List<string> ?? new List<string>(); set => ViewState["Sel"] = value; }

        private IEnumerable<GridViewDataColumn> DataColumns => Columns.OfType<GridViewDataColumn>().Where(c => c.Visible);
        private GridViewCommandColumn CommandColumn => Columns.OfType<GridViewCommandColumn>().FirstOrDefault();

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            Page.RegisterRequiresPostBack(this);
        }

        protected override void PerformDataBinding(IEnumerable data)
        {
            rows = new List<IDictionary<string, object>>();
            if (data == null) return;
            foreach (object item in data)
            {
                var row = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                if (item is DataRowView view)
                    foreach (DataColumn column in view.Row.Table.Columns) row[column.ColumnName] = view[column.ColumnName] is DBNull ? null : view[column.ColumnName];
                else
                    foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(item)) row[property.Name] = property.GetValue(item);
                rows.Add(row);
            }
        }

        private List<IDictionary<string, object>> Rows()
        {
            if (rows == null || RequiresDataBinding) DataBind();
            return rows ?? new List<IDictionary<string, object>>();
        }

        private string KeyOf(IDictionary<string, object> row) => Convert.ToString(row[KeyFieldName]);

        public object GetRowValues(int visibleIndex, params string[] fieldNames)
        {
            var list = Rows();
            if (visibleIndex < 0 || visibleIndex >= list.Count) return null;
            var values = fieldNames.Select(f => list[visibleIndex].TryGetValue(f, out object v) ? v : null).ToArray();
            return values.Length == 1 ? values[0] : values;
        }

        public List<object> GetSelectedFieldValues(params string[] fieldNames)
        {
            var selected = SelectedKeys;
            return Rows().Where(r => selected.Contains(KeyOf(r)))
                .Select(r => fieldNames.Length == 1 ? (r.TryGetValue(fieldNames[0], out object v) ? v : null) : (object)fieldNames.Select(f => r.TryGetValue(f, out object x) ? x : null).ToArray())
                .ToList();
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string prefix = UniqueID + "$";
            foreach (string key in postCollection.AllKeys.Where(k => k != null && k.StartsWith(prefix)))
                posted[key.Substring(prefix.Length)] = postCollection[key];
            postedSelection = postCollection.GetValues(prefix + "sel") ?? new string[0];
            if (CommandColumn?.ShowSelectCheckbox == true)
                SelectedKeys = postedSelection.ToList();
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        public void RaisePostBackEvent(string eventArgument)
        {
            string[] parts = eventArgument.Split(new[] { ':' }, 3);
            var list = Rows();
            switch (parts[0])
            {
                case "new": IsNewRowEditing = true; EditingKey = null; break;
                case "edit": IsNewRowEditing = false; EditingKey = parts[1]; break;
                case "cancel": IsNewRowEditing = false; EditingKey = null; break;
                case "update": UpdateEditedRow(list); break;
                case "delete": DeleteRow(list, parts[1]); break;
                case "batch": SaveBatch(list); break;
                case "btn":
                    int index = list.FindIndex(r => KeyOf(r) == parts[2]);
                    if (index >= 0) CustomButtonCallback?.Invoke(this, new ASPxGridViewCustomButtonCallbackEventArgs(index, parts[1]));
                    break;
            }
            RequiresDataBinding = true;
        }

        /// <summary>A posted editor's value: an empty one is null, a check box is true or false.</summary>
        private object PostedValue(GridViewDataColumn column, string name)
        {
            if (column is GridViewDataCheckColumn) return posted.ContainsKey(name);
            return posted.TryGetValue(name, out string text) && text != "" ? text : null;
        }

        private void UpdateEditedRow(List<IDictionary<string, object>> list)
        {
            var newValues = new OrderedDictionary();
            foreach (var column in DataColumns.Where(c => !c.ReadOnly))
                newValues[column.FieldName] = PostedValue(column, "e$" + column.FieldName);
            var row = list.FirstOrDefault(r => !IsNewRowEditing && KeyOf(r) == EditingKey);
            var keys = new OrderedDictionary();
            var oldValues = new OrderedDictionary();
            if (row != null)
            {
                keys[KeyFieldName] = row[KeyFieldName];
                foreach (var pair in row) oldValues[pair.Key] = pair.Value;
            }
            // A RowError set by a handler is ignored and the row is still written, whereas
            // DevExpress keeps the edit form open, shows the error and saves nothing.
            RowValidating?.Invoke(this, new ASPxDataValidationEventArgs(IsNewRowEditing, keys, oldValues, newValues));
            var view = GetData();
            if (IsNewRowEditing)
            {
                var args = new ASPxDataInsertingEventArgs(newValues);
                RowInserting?.Invoke(this, args);
                if (args.Cancel) return;
                view.Insert(newValues, (affected, ex) => ex == null);
            }
            else if (row != null)
            {
                var args = new ASPxDataUpdatingEventArgs(keys, oldValues, newValues);
                RowUpdating?.Invoke(this, args);
                if (args.Cancel) return;
                view.Update(keys, newValues, oldValues, (affected, ex) => ex == null);
            }
            IsNewRowEditing = false;
            EditingKey = null;
        }

        private void DeleteRow(List<IDictionary<string, object>> list, string key)
        {
            var row = list.FirstOrDefault(r => KeyOf(r) == key);
            if (row == null) return;
            var keys = new OrderedDictionary { [KeyFieldName] = row[KeyFieldName] };
            var values = new OrderedDictionary();
            foreach (var pair in row) values[pair.Key] = pair.Value;
            var args = new ASPxDataDeletingEventArgs(keys, values);
            RowDeleting?.Invoke(this, args);
            if (!args.Cancel) GetData().Delete(keys, values, (affected, ex) => ex == null);
        }

        /// <summary>The rows whose posted editors differ from their values go to BatchUpdate.</summary>
        private void SaveBatch(List<IDictionary<string, object>> list)
        {
            var args = new ASPxDataBatchUpdateEventArgs();
            foreach (var row in list)
            {
                var update = new ASPxDataUpdateValues();
                bool changed = false;
                foreach (var column in DataColumns.Where(c => !c.ReadOnly))
                {
                    object value = PostedValue(column, "b$" + KeyOf(row) + "$" + column.FieldName);
                    update.OldValues[column.FieldName] = row.TryGetValue(column.FieldName, out object old) ? old : null;
                    update.NewValues[column.FieldName] = value;
                    changed |= !Equals(Convert.ToString(value), Convert.ToString(update.OldValues[column.FieldName]));
                }
                update.Keys[KeyFieldName] = row[KeyFieldName];
                if (changed) args.UpdateValues.Add(update);
            }
            if (args.UpdateValues.Count == 0) return;
            // These arguments carry only changed existing rows in UpdateValues, with no
            // InsertValues or DeleteValues. When the event is not Handled, this stub writes the
            // rows straight to the data source without raising RowUpdating, unlike DevExpress,
            // which raises RowUpdating for each row.
            BatchUpdate?.Invoke(this, args);
            var view = GetData();
            if (!args.Handled && view.CanUpdate)
                foreach (var update in args.UpdateValues)
                    view.Update(update.Keys, update.NewValues, update.OldValues, (affected, ex) => ex == null);
        }

        private string Link(string argument, string text) =>
            $"<a href=\"{HttpUtility.HtmlAttributeEncode(Page.ClientScript.GetPostBackClientHyperlink(this, argument))}\">{HttpUtility.HtmlEncode(text)}</a> ";

        private List<string> ComboItems(GridViewDataComboBoxColumn column)
        {
            var source = NamingContainer.FindControl(column.PropertiesComboBox.DataSourceID) as IDataSource;
            var items = new List<string>();
            source?.GetView("").Select(DataSourceSelectArguments.Empty, data =>
            {
                foreach (object item in data ?? new object[0]) items.Add(Convert.ToString(item is DataRowView r ? r[0] : item));
            });
            return items;
        }

        private void RenderEditor(HtmlTextWriter writer, GridViewDataColumn column, string name, object value)
        {
            string fullName = HttpUtility.HtmlAttributeEncode(UniqueID + "$" + name);
            if (column is GridViewDataCheckColumn)
                writer.Write($"<input type=\"checkbox\" name=\"{fullName}\"{(value is bool b && b ? " checked=\"checked\"" : "")} />");
            else if (column is GridViewDataComboBoxColumn combo)
            {
                writer.Write($"<select name=\"{fullName}\"><option value=\"\"></option>");
                foreach (string item in ComboItems(combo))
                    writer.Write($"<option{(item == Convert.ToString(value) ? " selected=\"selected\"" : "")}>{HttpUtility.HtmlEncode(item)}</option>");
                writer.Write("</select>");
            }
            else
                writer.Write($"<input type=\"text\" name=\"{fullName}\" value=\"{HttpUtility.HtmlAttributeEncode(Convert.ToString(value))}\" />");
        }

        private static string Cell(object value) => value is bool b ? (b ? "&#10004;" : "") : HttpUtility.HtmlEncode(Convert.ToString(value));

        private static string Color(Style style) => style.BackColor.IsEmpty ? "" : $" style=\"background-color:{System.Drawing.ColorTranslator.ToHtml(style.BackColor)}\"";

        protected override void Render(HtmlTextWriter writer)
        {
            var command = CommandColumn;
            var columns = DataColumns.ToList();
            bool batch = SettingsEditing.Mode == GridViewEditingMode.Batch;
            var selected = SelectedKeys;
            writer.Write($"<table id=\"{ClientID}\" class=\"dxgv\" border=\"1\" cellpadding=\"4\" style=\"border-collapse:collapse\">");
            writer.Write($"<tr{Color(Styles.Header)}>");
            if (command?.ShowSelectCheckbox == true) writer.Write("<th></th>");
            foreach (var column in columns) writer.Write($"<th>{HttpUtility.HtmlEncode(column.Caption ?? column.FieldName)}</th>");
            if (command != null) writer.Write("<th>" + (command.ShowNewButton || command.ShowNewButtonInHeader ? Link("new", "New") : "") + "</th>");
            writer.Write("</tr>");
            if (IsNewRowEditing) RenderEditForm(writer, columns, command, null);
            foreach (var row in Rows())
            {
                string key = KeyOf(row);
                if (!IsNewRowEditing && key == EditingKey) { RenderEditForm(writer, columns, command, row); continue; }
                writer.Write($"<tr{(selected.Contains(key) ? Color(Styles.SelectedRow) : "")}>");
                if (command?.ShowSelectCheckbox == true)
                    writer.Write($"<td><input type=\"checkbox\" name=\"{UniqueID}$sel\" value=\"{HttpUtility.HtmlAttributeEncode(key)}\"{(selected.Contains(key) ? " checked=\"checked\"" : "")} /></td>");
                foreach (var column in columns)
                {
                    row.TryGetValue(column.FieldName, out object value);
                    writer.Write("<td>");
                    if (batch && !column.ReadOnly) RenderEditor(writer, column, "b$" + key + "$" + column.FieldName, value);
                    else writer.Write(Cell(value));
                    writer.Write("</td>");
                }
                if (command != null)
                {
                    writer.Write("<td>");
                    if (command.ShowEditButton) writer.Write(Link("edit:" + key, "Edit"));
                    if (command.ShowDeleteButton) writer.Write(Link("delete:" + key, "Delete"));
                    foreach (var button in command.CustomButtons) writer.Write(Link("btn:" + button.ID + ":" + key, button.Text ?? button.ID));
                    writer.Write("</td>");
                }
                writer.Write("</tr>");
            }
            int span = columns.Count + (command == null ? 0 : 1) + (command?.ShowSelectCheckbox == true ? 1 : 0);
            if (batch) writer.Write($"<tr><td colspan=\"{span}\">{Link("batch", "Save changes")}</td></tr>");
            writer.Write("</table>");
        }

        private void RenderEditForm(HtmlTextWriter writer, List<GridViewDataColumn> columns, GridViewCommandColumn command, IDictionary<string, object> row)
        {
            writer.Write("<tr class=\"dxgvEditForm\">");
            if (command?.ShowSelectCheckbox == true) writer.Write("<td></td>");
            foreach (var column in columns)
            {
                object value = null;
                row?.TryGetValue(column.FieldName, out value);
                writer.Write("<td>");
                if (column.ReadOnly) writer.Write(Cell(value));
                else RenderEditor(writer, column, "e$" + column.FieldName, value);
                writer.Write("</td>");
            }
            if (command != null) writer.Write("<td>" + Link("update", "Update") + Link("cancel", "Cancel") + "</td>");
            writer.Write("</tr>");
        }
    }
}

namespace DevExpress.Web.Data
{
    public delegate void ASPxDataInsertingEventHandler(object sender, ASPxDataInsertingEventArgs e);
    public delegate void ASPxDataUpdatingEventHandler(object sender, ASPxDataUpdatingEventArgs e);
    public delegate void ASPxDataDeletingEventHandler(object sender, ASPxDataDeletingEventArgs e);
    public delegate void ASPxDataValidationEventHandler(object sender, ASPxDataValidationEventArgs e);
    public delegate void ASPxDataBatchUpdateEventHandler(object sender, ASPxDataBatchUpdateEventArgs e);

    public class ASPxDataInsertingEventArgs : CancelEventArgs
    {
        public ASPxDataInsertingEventArgs(OrderedDictionary newValues) { NewValues = newValues; }
        public OrderedDictionary NewValues { get; }
    }

    public class ASPxDataUpdatingEventArgs : CancelEventArgs
    {
        public ASPxDataUpdatingEventArgs(OrderedDictionary keys, OrderedDictionary oldValues, OrderedDictionary newValues) { Keys = keys; OldValues = oldValues; NewValues = newValues; }
        public OrderedDictionary Keys { get; }
        public OrderedDictionary OldValues { get; }
        public OrderedDictionary NewValues { get; }
    }

    public class ASPxDataDeletingEventArgs : CancelEventArgs
    {
        public ASPxDataDeletingEventArgs(OrderedDictionary keys, OrderedDictionary values) { Keys = keys; Values = values; }
        public OrderedDictionary Keys { get; }
        public OrderedDictionary Values { get; }
    }

    public class ASPxDataValidationEventArgs : EventArgs
    {
        public ASPxDataValidationEventArgs(bool isNewRow, OrderedDictionary keys, OrderedDictionary oldValues, OrderedDictionary newValues)
        {
            IsNewRow = isNewRow; Keys = keys; OldValues = oldValues; NewValues = newValues;
        }
        public bool IsNewRow { get; }
        public OrderedDictionary Keys { get; }
        public OrderedDictionary OldValues { get; }
        public OrderedDictionary NewValues { get; }
        public string RowError { get; set; }
    }

    public class ASPxDataUpdateValues
    {
        public OrderedDictionary Keys { get; } = new OrderedDictionary();
        public OrderedDictionary NewValues { get; } = new OrderedDictionary();
        public OrderedDictionary OldValues { get; } = new OrderedDictionary();
    }

    public class ASPxDataBatchUpdateEventArgs : EventArgs
    {
        public List<ASPxDataUpdateValues> UpdateValues { get; } = new List<ASPxDataUpdateValues>();
        public bool Handled { get; set; }
    }
}
