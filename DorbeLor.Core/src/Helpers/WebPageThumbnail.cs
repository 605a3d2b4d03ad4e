/*
 * Takes a screenshot of a URL with a headless Chromium process and scales it to a thumbnail
 * bitmap. It keeps the screenshot and the browser profile in a temporary folder named with a fresh
 * GUID, so concurrent calls never share files, and it deletes that folder whatever happens.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;

namespace DorbeLor.Core.Helpers
{
    /// <summary>
    /// Renders a web page in headless Chromium and scales the screenshot to a thumbnail.
    /// </summary>
    public static class WebPageThumbnail
    {
        public static Bitmap GetWebSiteThumbnail(string url, int browserWidth, int browserHeight, int thumbnailWidth, int thumbnailHeight)
        {
            string folder = Path.Combine(Path.GetTempPath(), "dorbelor-thumbnail-" + Guid.NewGuid().ToString("N"));
            string screenshot = Path.Combine(folder, "screenshot.png");
            Directory.CreateDirectory(folder);
            try
            {
                var startInfo = new ProcessStartInfo("chromium", string.Format(
                    "--headless --no-sandbox --disable-gpu --hide-scrollbars --no-first-run --disable-background-networking --disable-component-update --disable-sync --user-data-dir=\"{0}\" --window-size={1},{2} --screenshot=\"{3}\" \"{4}\"",
                    Path.Combine(folder, "profile"), browserWidth, browserHeight, screenshot, url))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                using (Process chromium = Process.Start(startInfo))
                {
                    // Standard output is drained asynchronously while standard error is read to
                    // its end, so neither redirected pipe can fill up and stall the browser before
                    // it exits.
                    chromium.StandardOutput.ReadToEndAsync();
                    chromium.StandardError.ReadToEnd();
                    chromium.WaitForExit();
                }
                if (!File.Exists(screenshot))
                    throw new InvalidOperationException("Chromium made no screenshot of " + url);
                using (var image = Image.FromFile(screenshot))
                {
                    // The Bitmap copy is made before the source image is disposed, because
                    // Image.FromFile keeps the file locked and the folder is deleted in finally.
                    return new Bitmap(image, thumbnailWidth, thumbnailHeight);
                }
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }//eof method
    }//eof class
}//eof namespace
