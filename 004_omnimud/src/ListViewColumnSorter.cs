using System;
using System.Collections;
using System.Windows.Forms;

namespace omnimud
{
    /// <summary>
    /// Ordena las filas de un ListView por el texto de una columna, sin distinguir mayúsculas.
    /// Creado con una sección y un nombre de valor, guarda la columna y el orden en el registro
    /// como "columna,orden".
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        private int _column;
        private SortOrder _order = SortOrder.Ascending;
        private string _reg_section, _reg_value_name;

        public ListViewColumnSorter()
        {
        }

        public ListViewColumnSorter(string regSection, string regValueName)
        {
            _reg_section = regSection;
            _reg_value_name = regValueName;
            string[] valores = CRegistro.GetSetting(regSection, regValueName, "0,1").Split(',');
            int column, order;
            if (valores.Length == 2 && int.TryParse(valores[0], out column) && int.TryParse(valores[1], out order))
            {
                _column = column;
                _order = (SortOrder)order;
            }
        }

        /// <summary>
        /// Un clic en la misma columna invierte el orden; en otra, ordena por ella de forma ascendente.
        /// </summary>
        public void ColumnClick(int column)
        {
            if (column == _column)
                _order = (_order == SortOrder.Ascending) ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                _column = column;
                _order = SortOrder.Ascending;
            }
            if (_reg_section != null)
                CRegistro.SaveSetting(_reg_section, _reg_value_name, _column + "," + (int)_order);
        }

        public int Compare(object x, object y)
        {
            int result = string.Compare(((ListViewItem)x).SubItems[_column].Text, ((ListViewItem)y).SubItems[_column].Text, StringComparison.CurrentCultureIgnoreCase);
            return (_order == SortOrder.Descending) ? -result : result;
        }
    }
}
