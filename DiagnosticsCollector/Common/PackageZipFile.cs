/*
 * Zips a folder with DotNetZip into a timestamped archive in an output folder. It returns the
 * archive path, or an empty string on any failure.
 */
using System;

using Ionic.Zip;

namespace DiagnosticsCollector.Common
{
    /// <summary>
    /// 打包檔案成zip
    /// </summary>
  public  class PackageZipFile
    {
      /// <summary>
      /// 將檔案打包為zip
      /// </summary>
      /// <param name="outPath"></param>
      /// <param name="folderPath"></param>
      /// <returns></returns>
      public string Tozip(string outPath,string folderPath)
      {
          try
          {
              // The name uses yyyyMMddHHmmss, so two calls in the same second target the same
              // file.
              string fileName = String.Format(@"{0}\Diagnostic_{1}.zip", outPath, DateTime.Now.ToString("yyyyMMddHHmmss"));
              using (ZipFile zip = new ZipFile(fileName))
              {
                  zip.Password = "ZIP_PASSWORD_PLACEHOLDER";
                  zip.AddDirectory(folderPath);
                  zip.Save();
              }
              
              return fileName;
          }
          catch (Exception ee)
          {
              // The message goes only to the console; callers see just the empty return value.
              Console.WriteLine(ee.Message.ToString());
              return string.Empty;
          }


      }
    }
}
