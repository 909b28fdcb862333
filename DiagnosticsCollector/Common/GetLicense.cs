/*
 * Declares GetLicense, which has only an empty constructor and no other members.
 */
namespace DiagnosticsCollector.Common
{
    public class GetLicense
    {
        public GetLicense()
        {
           
        }

    }
}
