/*
 * Defines what a user object exposes: identity, password, email and display values, a security
 * question and answer, a culture name, and operations to log in, log out and change the password.
 */
namespace SyviRel.XFramework.Security
{
    public interface IUser
    {
        int Id { get; }
        string Name { get; }
        string Password { get; }
        string Email { get; }
        bool IsAuthenticated { get;  }
        string DisplayName { get; }
        string Question { get; }
        string Answer { get; }
        string CultureName { get; }

        bool Login(string userName, string password);
        void Logout();
        void ChangePassword(string password);
    }
}
