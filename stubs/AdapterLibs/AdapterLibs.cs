// Stand-in for the IUTUAAdapterLib and IHRMAdapterLib adapter libraries of another product,
// which no registry serves: only the members that CommonInformation.ShareClass uses.
namespace IUTUAAdapterLib
{
    /// <summary>
    /// A permission of the logged-in user.
    /// </summary>
    public class Permission
    {
        /// <summary>
        /// The action the permission allows.
        /// </summary>
        public int ActionId { get; set; }
    }
}

namespace IHRMAdapterLib
{
    /// <summary>
    /// An employee's personal information.
    /// </summary>
    public class EmployeeBaseInfo
    {
    }
}
