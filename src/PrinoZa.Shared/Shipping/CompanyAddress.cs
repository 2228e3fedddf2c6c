/*
 * Declares two shipping types, CompanyAddress and CompanyContact, that have no members.
 */
namespace PrinoZa.Shared.Models.Shipping
{
    public class CompanyAddress
    {
    }

    public class CompanyContact
    {
    }
}
