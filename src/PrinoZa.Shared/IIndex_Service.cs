/*
 * Declares the home-page operations: an employee's expenses and expenses to approve, favorites,
 * training data, per-user menus and category assignments, available apps with their employees, and
 * employee lists.
 */
namespace PrinoZa.Shared.Models
{
    public interface IIndex_Service
    {
        Task<List<Expenses>> GetEmpExpenses(int EmpNumber);
        Task<List<Favorites>> GetFavorites(int EmpNumber);
        Task AddFavorite(Favorites fav);
        Task<List<KnowBe4TrainingData>> GetTrainingData();
        Task RemoveFavoriteSite(Favorites fav);
        Task<Index_Menu[]> GetUserFavorites(string username);
        /// <summary>
        /// An event of type Action, so handlers take no arguments and learn only that a menu
        /// refresh was requested; CallMenuRefresh is the synchronous member declared beside it.
        /// </summary>
        event Action MenuRefreshRequested;
        void CallMenuRefresh();
        Task<List<Index_Menu>> GetAllUserMenu(string username);
        Task<List<Employee>> GetAllEmployees();
        Task<Index_Menu> RemoveMenuItem(Index_Menu item);
        Task<List<Index_Menu>> GetUserCategoryAssignments(string EmpUserName);
        Task<int> InsertMenuCategory(string EmpUserName, int MenuCategoryID);
        Task<int> InsertMenuItem(string EmpUserName, int MenuItemID);
        Task<List<Index_Menu>> GetAvailableApps();
        Task<List<Index_Menu>> GetEmployeesPerApp(int MenuItemID);
        Task<List<ExpIndex>> GetExpToApprove(int empNumber);
    }
}
