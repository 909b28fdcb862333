/*
 * Runs the collection steps of an IBuilder in a fixed order, and SetBulider must be called first.
 * The folder is created before anything writes into it, each collection step follows, and zipping
 * comes before the temporary folder is removed.
 */
using DiagnosticsCollector.Common;
using DiagnosticsCollector.DataModel;
using DiagnosticsCollector.ViewModel;

namespace DiagnosticsCollector.Model
{
    public class Director
    {
        private IBuilder builder;

        public void SetBulider(IBuilder builder)
        {
            this.builder = builder;
        }

        public void RunAnalysis()
        {

            builder.CreateFolder();
            builder.GetSystemInfo();
            builder.GetProductInfo();
            builder.GetEventLog();
            builder.GetProductConfig();
            builder.GetLicenseStatus();
            builder.PackageZipFile();
            builder.RemoveTempFolder();
        }
    }
}
