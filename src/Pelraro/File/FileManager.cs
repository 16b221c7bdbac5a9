/*
 * Wraps System.IO for files under the app's persistent data folder: each method turns its FilePath
 * into a full path with getFullPath, then reads, writes, deletes or lists there. The save methods
 * create missing parent folders first and let I/O exceptions propagate, while Remove turns any
 * exception into false. Load returns null for a missing file, and the two listing methods yield
 * nothing for a missing folder.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

namespace Pelraro.File {
    public class FileManager
    {
        public static bool Save(FilePath path, IEnumerable<byte> bytes, BackupScope backupScope = BackupScope.NoAction)
        {
            FileInfo file = new FileInfo(path.getFullPath());
            // Directory.Create does nothing if the folder already exists, so repeated saves work.
            file.Directory.Create();
            
            // WriteAllBytes replaces any existing file; ToArray first copies the whole sequence
            // into memory.
            System.IO.File.WriteAllBytes(path.getFullPath(),bytes.ToArray());    
            
            file = null;    
            return true;
        }
        public static bool Save(FilePath path, string data, BackupScope backupScope = BackupScope.NoAction)
        {
            FileInfo file = new FileInfo(path.getFullPath());
            file.Directory.Create();
            // OpenWrite does not truncate, so without this Delete a shorter string would leave the
            // old file's tail bytes after it; Delete on a missing file does nothing.
            file.Delete();

            using( FileStream stream = file.OpenWrite() ) {
                using ( StreamWriter writer = new StreamWriter( stream ) ) {
                    writer.Write( data );
                    writer.Close();
                }
            }
            file = null;
            return true;
        }
        public static bool Remove(FilePath path){
            // Any exception, such as a locked file, yields false; a missing file counts as removed
            // and yields true.
            try{
                FileInfo file = new FileInfo(path.getFullPath());

                if(file.Exists) file.Delete();
            }catch{
                return false;
            }
            return true;
        }
        public static bool Exists(FilePath path){
            FileInfo file = new FileInfo(path.getFullPath());
            
            return file.Exists;
        }
        public static string Load(FilePath path){
            FileInfo file = new FileInfo(path.getFullPath());
            string data = null;
            try{
                // A missing file gives null rather than an exception, so callers must check for
                // null before parsing.
                if(!file.Exists) return null;
                using ( StreamReader stream = file.OpenText() ) {
                    data = stream.ReadToEnd();
                    stream.Close();
                }
            }catch(Exception e){
                throw e;
            }
            return data;
        }
        /// <summary>
        /// Runs lazily: the disk is not touched until enumeration starts, and only top-level files
        /// are returned.
        /// </summary>
        public static IEnumerable<FileInfo> GetDirFiles(FilePath dirPath) {
            var dirName = dirPath.getFullPath() + "/";
            var di = new DirectoryInfo(dirName);
            if(!di.Exists) yield break;
            foreach (var fi in di.GetFiles()) {
                yield return fi;
            }
        }

        /// <summary>
        /// Same lazy pattern as GetDirFiles, yielding only the immediate subfolders.
        /// </summary>
        public static IEnumerable<DirectoryInfo> 
                            GetDirectories(FilePath dirPath) {
            var dirName = dirPath.getFullPath() + "/";
            var di = new DirectoryInfo(dirName);
            if(!di.Exists) yield break;
            foreach (var indi in di.GetDirectories()) {
                yield return indi;
            }
        }
        public enum BackupScope {
            NoAction,
            DisableBackupFile,
            DisableBackupDirectory,
            EnableBackupFile,
            EnableBackupDirectory
        }
    }
}
