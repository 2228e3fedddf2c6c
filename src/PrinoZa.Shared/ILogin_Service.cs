/*
 * Declares async reads of a user's app categories, their menu in a category, and an employee by
 * email.
 */
namespace PrinoZa.Shared.Models
{
    public interface ILogin_Service
    {
        Task<List<AppCategories>> GetUserAppCategories(string username);
        Task<Index_Menu[]> GetUserMenu(string username, int idCat);
        Task<Employee> GetEmployee(string EmpEmail);
    }
}
