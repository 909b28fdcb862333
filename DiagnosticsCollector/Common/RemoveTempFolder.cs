/*
 * Deletes a folder together with all its contents if it exists, and drops any exception raised
 * during deletion.
 */
using System;

using System.IO;

namespace DiagnosticsCollector.Common
{
    public  class RemoveTempFolder
    {
        public void RemoveAllFile(string folderPath)
        {
            try
            {
               
                // 刪除暫存資料夾
                if (System.IO.Directory.Exists(folderPath))
                {
                    // The true flag makes the delete recursive; without it, Delete throws on a
                    // non-empty folder.
                    System.IO.Directory.Delete(folderPath,true);
                   
                }

                
               
            }
            catch (Exception)
            {
            }
        }
    }
}
