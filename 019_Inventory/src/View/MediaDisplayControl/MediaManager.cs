using System.IO;
using Inventory.View.StatusDataControl.MediaDisplay;

namespace Inventory.View.MediaDisplayControl
{


    /// <summary>
    /// Shows the photos and videos of the status data, whose file names are relative to the media
    /// folder the user chooses, in one media window.
    /// </summary>
    public class MediaManager
    {
        static MediaManager instance;
        public static MediaManager Instance => instance ?? (instance = new MediaManager());

        MediaDisplayController display;

        /// <summary> Folder of the photos and films (at first the documents folder). </summary>
        public string MediaFolder { get; set; } = GlobalConfig.DirectoryManager.Instance.DocumentsDir;

        /// <summary> Opens the media window with the file (a video at the position in seconds). </summary>
        public void ShowMedia(string fileName, MediaDisplayType type, string additionalInfo, int position)
        {
            if (display == null)
                display = new MediaDisplayController();
            display.OpenForm();
            display.ShowMedia(Path.Combine(MediaFolder ?? "", fileName ?? ""), type, additionalInfo, fileName, position);
        }

        public void CloseMedia()
        {
            if (display != null && display.IsFormDisplayed)
                display.HideForm();
        }

        public void Dispose()
        {
            display?.Dispose();
            display = null;
            instance = null;
        }
    }
}
