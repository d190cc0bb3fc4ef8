/*
 * Holds the plain data classes behind the drawer menu: TreeViewModel holds the section list bound
 * by the accordion, and each Section or SubMenu pairs display text and an icon file with the
 * MenuItem passed on when it is tapped.
 */
using FendaRex.Solmeza.Models;
using System.Collections.Generic;

namespace FendaRex.Solmeza.Pages
{
    public class TreeViewModel
    {
        /// <summary>
        /// This property raises no change notification, so it must be set before the accordion's
        /// BindingContext is assigned.
        /// </summary>
        public List<Section> Sections { get; set; }
    }

    public class Section
    {
        public string Title { get; set; }
        public MenuItem MenuItem { get; set; }
        public string ImageSource { get; set; }
        public List<SubMenu> SubMenus { get; set; }
    }

    public class SubMenu
    {
        public string Name { get; set; }
        public MenuItem MenuItem { get; set; }
        public string ImageSource { get; set; }
    }
}
