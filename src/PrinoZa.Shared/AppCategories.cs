/*
 * A plain data holder that groups a list of menu items under one category title and ID, with an
 * employee user name carried beside them.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace PrinoZa.Shared.Models
{
    public class AppCategories
    {
        public string MenuCategoryTitle { get; set; }
        public int MenuCategoryID { get; set; }
        public List<Index_Menu> ItemList { get; set; }
        public string EmpUserName { get; set; }

    }
}
