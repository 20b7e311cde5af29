/*
 * Installs zipped mods into a folder tree from the command line, removes installed mod files, or
 * registers a URL scheme. Main dispatches on the first argument, and every command needs a second
 * argument. "override" first deletes every folder named "override" below the base folder through
 * ClearFolders, then extracts each zip through AddModToInstallation. "apply" extracts without
 * clearing. Each zip entry lands in an "override" subfolder of its own directory under the base
 * folder, and IsInsideFolder filters out entries that resolve outside it.
 */
using System;
using System.Linq;
using Ionic.Zip;
using System.IO;
using Microsoft.Win32;

namespace Modloader
{
    class Program
    {
        static string[] arguments;

        static void Main(string[] args)
        {
            // Calls the methods called from CLI
            arguments = args;
            // Every command needs at least a folder after it.
            if (arguments.Length < 2)
            {
                Console.WriteLine("Missing argument");
            }
            else if (arguments[0] == "override")
            {
                // Only the first file's extension is checked, and nothing is cleared unless at
                // least one mod follows the folder; later arguments are passed on unchecked.
                if (arguments.Length > 2 && Path.GetExtension(arguments[2]) == ".zip")
                {
                    ClearFolders(arguments[1]);

                    // Mods are applied in argument order, so a file present in several zips ends
                    // up with the last zip's copy.
                    for (int i = 2; i < arguments.Length; i++)
                    {
                        AddModToInstallation(arguments[1], arguments[i]); // Adding mod 
                    }
                }
                else
                { 
                    Console.WriteLine("Not a mod");
                }
            }
            else if (arguments[0] == "apply")
            {
                // With only a folder given, the loop body never runs and nothing happens.
                for (int i = 2; i < arguments.Length; i++)
                {
                    if (Path.GetExtension(arguments[i]) == ".zip")
                    {
                        AddModToInstallation(arguments[1], arguments[i]); // Adding mod 
                    }
                    else
                    {
                        Console.WriteLine("Not a mod: {0}", Path.GetExtension(arguments[i]));
                    }
                }
            }
            else if (arguments[0] == "remove")
            {
                ClearFolders(arguments[1]);
            }
            else if (arguments[0] == "fixregistry")
            {
                FixRegistry(arguments[1]);
            }
            else
            {
                Console.WriteLine("Unknown argument");
            }
           
        }
        public static void AddModToInstallation(string path, string modfile)
        {
            try
            {
                // An empty or null base folder is silently skipped, and the zip is never opened.
                if (!string.IsNullOrEmpty(path))
                {

                    string dir = "override";

                    using (ZipFile zip = ZipFile.Read(modfile))
                    {
                        foreach (ZipEntry e in zip)
                        {

                            if (!e.IsDirectory)
                            {
                                string subDir = Path.GetDirectoryName(e.FileName);
                                string finalPath = Path.Combine(path, subDir, dir, Path.GetFileName(e.FileName));
                                // An entry such as "../x.dll" combines to a path above the base
                                // folder and is dropped here without a message.
                                if (!IsInsideFolder(path, finalPath))
                                {
                                    continue;
                                }
                                string finalPathDir = Path.GetDirectoryName(finalPath);

                                if (!Directory.Exists(finalPathDir))
                                {
                                    Directory.CreateDirectory(finalPathDir);
                                }
                                else
                                {
                                    Directory.CreateDirectory(finalPathDir); // If path exists, just override.
                                }
                                // FileMode.Create truncates an existing file, so a reinstalled
                                // file is fully replaced.
                                using (FileStream filestr = new FileStream(finalPath, FileMode.Create))
                                {
                                    e.Extract(filestr);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure stops this zip at the failing entry; files already written stay, and
                // the remaining mods still run.
                Console.WriteLine("Could not add mod {0}: {1}", modfile, ex.Message);
            } // Exception handling
        }
        private static bool IsInsideFolder(string baseFolder, string candidate)
        {
            string root = Path.GetFullPath(baseFolder);
            // The trailing separator stops a sibling such as "C:\Game2" from matching the root
            // "C:\Game\" as a prefix.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(candidate).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
        public static void ClearFolders(string path)
        {
            int loops = 0;

            // The whole tree is listed before any deletion, and a missing base folder makes this
            // call throw.
            foreach (var dirPath in Directory.GetDirectories(path, "*", SearchOption.AllDirectories))
            {
                // Splitting on both separators reads Windows and Unix paths.
                string[] splitted = dirPath.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                // Deletion also removes anything nested below, so later listed subfolders inside it
                // that no longer exist are skipped.
                if (splitted[splitted.Length - 1] == "override" && Directory.Exists(dirPath))
                {
                    loops++;
                    Directory.Delete(dirPath, true);
                }
            }
        } // Clears all the override folders
        public static void FixRegistry(string toolboxPath)
        {
            // This opens or creates the key under HKEY_CLASSES_ROOT; without write access it
            // throws, and no handler catches it.
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("trovetoolbox"))
            {
                // The default "URL:" value and an empty "URL Protocol" value mark the key as a URL
                // protocol handler.
                key.SetValue("", "URL:TroveToolbox");
                key.SetValue("URL Protocol", "");
                using (RegistryKey command = key.CreateSubKey(@"shell\open\command"))
                {
                    // The shell replaces %1 with the clicked URL; quoting both parts keeps paths
                    // with spaces intact.
                    command.SetValue("", "\"" + toolboxPath + "\" \"%1\"");
                }
            }
        } // Registers trovetoolbox:// links to start the toolbox
    }
}
