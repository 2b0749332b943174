using System;
using System.Windows.Forms;

namespace Inventory.View.StatusDataControl.MediaDisplay
{
    public enum MediaDisplayType { FOTO, VIDEO }
}

namespace Inventory.View.StatusDataControl.MediaDisplay
{
    public interface IMediaDisplay
    {
        void ShowMedia(string absoluteFilePath, MediaDisplayType fileType, string additionalBottomInfo, string title, int videoFileSeekPosition = 0);
        bool IsFormDisplayed { get; }
        void OpenForm();
        void HideForm();
    }

    public interface IMediaDisplayView
    {
        /// <summary> Raised when the window should take the image's proportions. </summary>
        event Action CropFormSize;
        string Title { set; }
        string LabelAdditionalInfo { set; }
        PictureBox PictureBoxForImage { get; }
        AxWMPLib.AxWindowsMediaPlayer WindowsMediaPlayer { get; }
        bool Visible { get; set; }
    }

    /// <summary> Window showing a photo or a video of a damage. </summary>
    public class MediaDisplayView : Form, IMediaDisplayView
    {
        readonly Label labelInfo = new Label { Dock = DockStyle.Bottom, AutoSize = true };

        public event Action CropFormSize;

        public PictureBox PictureBoxForImage { get; } = new PictureBox { Dock = DockStyle.Fill, SizeMode = PictureBoxSizeMode.Zoom };
        /// <summary>
        /// Starts hidden, so a new window shows the picture box until a video is displayed.
        /// </summary>
        public AxWMPLib.AxWindowsMediaPlayer WindowsMediaPlayer { get; } = new AxWMPLib.AxWindowsMediaPlayer { Visible = false };
        public string Title { set => Text = value; }
        public string LabelAdditionalInfo { set => labelInfo.Text = value; }

        public MediaDisplayView()
        {
            Width = 640;
            Height = 520;
            var crop = new Button { Text = "Größe anpassen", Dock = DockStyle.Bottom };
            // The view only raises the event. Whoever listens does the resizing.
            crop.Click += (_, __) => CropFormSize?.Invoke();
            // Docking is laid out from the last added control to the first. So the crop button
            // takes the very bottom and the label sits above it. The picture box is added first
            // and fills whatever space is left.
            Controls.Add(PictureBoxForImage);
            Controls.Add(WindowsMediaPlayer);
            Controls.Add(labelInfo);
            Controls.Add(crop);
        }
    }
}
