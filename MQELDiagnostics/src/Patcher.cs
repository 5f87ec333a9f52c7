/*
 * Updates the diagnostics tool in place and then starts it. Once the form is shown, it waits for
 * any running tool process to exit. It then compares the MD5 of the local executable with a hash
 * published on the update server. If they differ, it downloads the zip and extracts it into the
 * working directory, renaming each file it overwrites to a backup first. On failure, the backups
 * are put back.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using System.Net.NetworkInformation;
using System.Security.Cryptography;

using Ionic.Zip;

namespace MQELDiagnostics
{
    public class Patcher : Form
    {
        /// <summary>
        /// Executable and zip names are relative paths, so they resolve against the process's
        /// current directory, the same directory extraction writes to.
        /// </summary>
        internal const string PatcherFileName = "MQELDiagnosticsUpdater.exe";
        internal const string ToolFileName = "MQELDiagnostics.exe";
        internal const string ZipFileName = "MQELDiagnostics.zip";
        /// <summary>
        /// Suffix added to an overwritten file's name while it is kept as a rollback copy.
        /// </summary>
        internal const string BackupExtension = ".patcher";
        
        public Patcher()
        {
            InitializeComponent();

            // Appends the running assembly's product version to the designer-set caption.
            Text += " - v" + Application.ProductVersion;
        }

        protected override void OnShown(EventArgs e)
        {
            // Call the OnShown event of our parent Form
            base.OnShown(e);

            List<string> updateFiles = new List<string>();
            List<string> backupFiles = new List<string>();
            // Polls every 10 ms on the UI thread until no process with the tool's name is left, so
            // the files it locks can be replaced; the form stays frozen while waiting.
            while (Process.GetProcessesByName("MQELDiagnostics").Any())
            {
                Thread.Sleep(10);
            }

            try
            {
                // check for update
                textBoxStatus.AppendText("Checking for updates..." + Environment.NewLine);
                // All work runs on the UI thread, so each DoEvents lets the status text repaint
                // before the next blocking step.
                Application.DoEvents();
                if (!CheckForUpdate())
                {
                    textBoxStatus.AppendText("No update found, starting tool..." + Environment.NewLine);
                    Application.DoEvents();

                    // update is not found, launch tool and exit
                    Process.Start(ToolFileName);
                    this.Close();
                    return;
                }

                // update found, check what we need to update
                textBoxStatus.AppendText("Update found, backing up current tool..." + Environment.NewLine);
                Application.DoEvents();

                textBoxStatus.AppendText("Downloading new version..." + Environment.NewLine);
                Application.DoEvents();

                using (WebClient webClient = new WebClient())
                {
                    // delete old zip if it exists
                    if (File.Exists(ZipFileName))
                    {
                        File.Delete(ZipFileName);
                    }
                    
                    // download new version
                    webClient.DownloadFile("https://updates.example/mqel/mightyquest/Tools/" + ZipFileName, ZipFileName);

                    textBoxStatus.AppendText("Extracting..." + Environment.NewLine);
                    Application.DoEvents();

                    // extract 
                    string extractDirectory = Environment.CurrentDirectory;
                    using (ZipFile zip = ZipFile.Read(ZipFileName))
                    {
                        foreach (ZipEntry entry in zip)
                        {
                            // Rejects entries such as "..\x.exe" before anything is written, so
                            // the whole update aborts into the restore path instead of writing
                            // outside the directory.
                            if (!IsInsideDirectory(extractDirectory, entry.FileName))
                            {
                                throw new InvalidDataException("Invalid entry path in update archive: " + entry.FileName);
                            }
                            // The earlier backup is removed first because File.Move fails when the
                            // destination exists; the path is recorded so the catch block can move
                            // it back.
                            if (File.Exists(entry.FileName))
                            {
                                // The backup of an earlier update gives way to this one
                                File.Delete(entry.FileName + BackupExtension);
                                File.Move(entry.FileName, entry.FileName + BackupExtension);
                                File.Delete(entry.FileName);
                                backupFiles.Add(entry.FileName + BackupExtension);
                            }
                            entry.Extract(extractDirectory);
                            // Added only after Extract returns, so a file whose extraction threw
                            // is not deleted during rollback.
                            updateFiles.Add(entry.FileName);
                        }
                    }
                }

                textBoxStatus.AppendText("Cleaning up..." + Environment.NewLine);
                Application.DoEvents();
                if (File.Exists(ZipFileName))
                {
                    File.Delete(ZipFileName);
                }

                textBoxStatus.AppendText("Launching..." + Environment.NewLine);
                Application.DoEvents();
                Process.Start(ToolFileName);
                this.Close();
            }
            catch (Exception ex)
            {
                textBoxStatus.AppendText("Something went wrong: " + ex.Message);
                Application.DoEvents();
                textBoxStatus.AppendText("Restoring: " + ex.Message);
                Application.DoEvents();
                // Extracted files are deleted before backups are moved back, since each move needs
                // its original name to be free.
                updateFiles.ForEach(s => File.Delete(s));
                backupFiles.ForEach(s => File.Move(s, s.Replace(BackupExtension, "")));
                // Keeps the form and its error text on screen for five seconds before closing.
                Thread.Sleep(5000);
                this.Close();
            }

        }
    
        /// <summary>
        /// Resolves the entry against the base and checks the full path starts with the base plus a
        /// trailing separator. For example, base "C:\app" with "..\x.exe" gives "C:\x.exe", which
        /// fails. The second test accepts a path that resolves to the base itself, such as ".".
        /// </summary>
        private static bool IsInsideDirectory(string baseDirectory, string relativePath)
        {
            string basePath = Path.GetFullPath(baseDirectory);
            if (!basePath.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                basePath += Path.DirectorySeparatorChar;
            }
            string targetPath = Path.GetFullPath(Path.Combine(basePath, relativePath));
            return targetPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase)
                || string.Equals(targetPath + Path.DirectorySeparatorChar, basePath, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Check for a new update, returns true if it's available
        /// </summary>
        /// <returns></returns>
        internal static bool CheckForUpdate()
        {
            // update check is disabled on our local network
            if (IPGlobalProperties.GetIPGlobalProperties().DomainName.ToLower() == "corp.example")
            {
                return false;
            }

            using (WebClient webClient = new WebClient())
            {
                string currentHash = "";
                MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                using (FileStream fs = File.OpenRead(ToolFileName))
                {
                    byte[] hash = md5.ComputeHash(fs);
                    // Builds lowercase hex two digits per byte, e.g. byte 0x0A becomes "0a",
                    // giving a 32-character string.
                    for (int i = 0; i < hash.Length; i++) currentHash += hash[i].ToString("x2");
                }
                string newHash = webClient.DownloadString("https://updates.example/mqel/mightyquest/Tools/" + "MQELDiagnostics.md5");
                // Comparison is exact and case-sensitive, so any difference in the downloaded
                // text, including extra whitespace or uppercase digits, is reported as an
                // available update.
                if (currentHash == newHash)
                {
                    return false;
                }
            }
            return true;
        }
        
        /// <summary>
        /// Releases designer components before the base Form cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TextBox textBoxStatus;
        private System.Windows.Forms.ProgressBar progressBarExport;

        private void InitializeComponent()
        {
            this.textBoxStatus = new System.Windows.Forms.TextBox();
            this.progressBarExport = new System.Windows.Forms.ProgressBar();
            this.SuspendLayout();
            // 
            // textBoxStatus
            // 
            this.textBoxStatus.Font = new System.Drawing.Font("Courier New", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxStatus.Location = new System.Drawing.Point(12, 12);
            this.textBoxStatus.Multiline = true;
            this.textBoxStatus.Name = "textBoxStatus";
            this.textBoxStatus.ReadOnly = true;
            this.textBoxStatus.Size = new System.Drawing.Size(573, 199);
            this.textBoxStatus.TabIndex = 0;
            // 
            // progressBarExport
            // 
            this.progressBarExport.Location = new System.Drawing.Point(12, 217);
            this.progressBarExport.Name = "progressBarExport";
            this.progressBarExport.Size = new System.Drawing.Size(573, 23);
            this.progressBarExport.Style = System.Windows.Forms.ProgressBarStyle.Marquee;
            this.progressBarExport.TabIndex = 7;
            // 
            // Patcher
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(597, 248);
            this.ControlBox = false;
            this.Controls.Add(this.progressBarExport);
            this.Controls.Add(this.textBoxStatus);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "Patcher";
            this.Text = "The Mighty Quest For Epic Patches";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
