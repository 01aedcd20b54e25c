// Stand-in for the commercial FineUIPro control library: the drop-down list members that BLL calls.
using System.Collections;
using System.Collections.Generic;

namespace FineUIPro
{
    public class ListItem
    {
        public ListItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }

        public string Value { get; set; }
    }

    public class DropDownList
    {
        private readonly List<ListItem> items = new List<ListItem>();

        public string DataValueField { get; set; }

        public string DataTextField { get; set; }

        public object DataSource { get; set; }

        public int SelectedIndex { get; set; }

        public List<ListItem> Items
        {
            get { return items; }
        }

        /// <summary>
        /// Fills the items from the two named properties of each data-source object.
        /// </summary>
        public void DataBind()
        {
            items.Clear();
            // Only an IEnumerable binds here. A DataTable, which is not one, leaves the list empty
            // in this stub, while FineUIPro binds its rows.
            IEnumerable source = DataSource as IEnumerable;
            if (source == null)
            {
                return;
            }
            foreach (object row in source)
            {
                items.Add(new ListItem(Read(row, DataTextField), Read(row, DataValueField)));
            }
        }

        private static string Read(object row, string field)
        {
            object value = row.GetType().GetProperty(field).GetValue(row, null);
            return value == null ? string.Empty : value.ToString();
        }
    }
}
