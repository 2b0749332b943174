/*
 * Shows a photo or a video from a file path in one reusable form. Calls may come from any thread:
 * ShowMedia posts its work to the synchronization context captured in the constructor. The
 * controller owns the bitmap on display and disposes it when it is replaced, when a video is
 * shown, or on Dispose. When the view raises CropFormSize, the form is resized to the image's
 * aspect ratio and kept centred. A user close only hides the form, so it can be shown again.
 */
using System;

namespace Inventory.View.StatusDataControl.MediaDisplay {
    public class MediaDisplayController : IMediaDisplay, IDisposable {

        /// <summary>
        /// Captured at construction, so the controller must be created on the UI thread that owns
        /// the view.
        /// </summary>
        readonly System.Threading.SynchronizationContext context;
        private IMediaDisplayView view { get; set; }

        System.Drawing.Bitmap DisplayedImage = null;

        public MediaDisplayController() {
            context = System.Threading.SynchronizationContext.Current;
            view = new MediaDisplayView();
            formDisplayed = false;
            // For a 1600x900 image (ratio 1.78) in an 800x600 picture box (1.33) on a 700 px tall
            // form, the picture height becomes 800/1.78 = 450. The form shrinks to 450 + 100 = 550
            // px and moves down (700-550)/2 = 75 px.
            view.CropFormSize += () => {
                if (DisplayedImage == null) return;
                System.Windows.Forms.Form f = ((System.Windows.Forms.Form)view);
                double ratio = (double)(DisplayedImage.Width) / (double)(DisplayedImage.Height),
                    ratioControlSize = (double)view.PictureBoxForImage.Width / (double)view.PictureBoxForImage.Height;
                System.Drawing.Point o = new System.Drawing.Point(0, 0);
                System.Drawing.Point currentPos = f.Location;
                
                // An image wider than the box keeps the box width and shrinks the height;
                // otherwise the height is kept and the width is fitted.
                if (ratio>ratioControlSize) {
                    int oldHeight = f.Height;
                    int newPicHeight = (int)((double)(view.PictureBoxForImage.Width) / ratio);
                    int oldControlsHeight = f.Height - view.PictureBoxForImage.Height;
                    f.Height = newPicHeight + oldControlsHeight;
                    o.Y = (oldHeight - f.Height) / 2;
                } else {
                    int oldWidth = f.Width;
                    int newPicWidth = (int)((double)(view.PictureBoxForImage.Height) * ratio);
                    int oldControlsWidth = f.Width - view.PictureBoxForImage.Width;
                    f.Width = newPicWidth+ oldControlsWidth;
                    o.X = (oldWidth - f.Width) / 2;
                }
                // Shifting by half the size change keeps the form's centre where it was.
                f.Location = new System.Drawing.Point(currentPos.X+ o.X, currentPos.Y+ o.Y);
            };
        }

        /// <summary>
        /// Returns before the view is updated, because the work runs later on the captured context.
        /// </summary>
        public void ShowMedia( string absoluteFilePath, MediaDisplayType fileType, string additionalBottomInfo, string title, int videoFileSeekPosition=0) {
            context.Post(_=> {
                view.Title = title;
                // A missing file hides both display controls and marks the title instead of
                // throwing.
                if (!System.IO.File.Exists(absoluteFilePath)) {
                    view.PictureBoxForImage.Visible = false;
                    view.WindowsMediaPlayer.Visible = false;
                    view.LabelAdditionalInfo = "";
                    view.Title = title + " : not found!";
                    return;
                }
                view.LabelAdditionalInfo= " | " + additionalBottomInfo;
                switch (fileType) {
                    case MediaDisplayType.FOTO: {
                            // The bitmap keeps its file open while shown; earlier images are
                            // disposed once replaced.
                            var previousImage = DisplayedImage;
                            var sizeObtainer = new System.Drawing.Bitmap(absoluteFilePath);
                            view.PictureBoxForImage.Visible = true;
                            view.WindowsMediaPlayer.Visible = false;
                            // Stops any playing video when switching to a photo.
                            view.WindowsMediaPlayer.Ctlcontrols.stop();
                            DisplayedImage = sizeObtainer;
                            view.PictureBoxForImage.Dock = System.Windows.Forms.DockStyle.Fill;
                            view.WindowsMediaPlayer.Dock = System.Windows.Forms.DockStyle.None;
                            view.PictureBoxForImage.Image = DisplayedImage;
                            previousImage?.Dispose();
                        }; break;
                    case MediaDisplayType.VIDEO: {
                            view.PictureBoxForImage.Visible = false;
                            view.WindowsMediaPlayer.Visible = true;
                            // Detaches the image before disposing it, so the picture box never
                            // holds a disposed bitmap.
                            view.PictureBoxForImage.Image = null;
                            DisplayedImage?.Dispose();
                            DisplayedImage = null;
                            view.PictureBoxForImage.Dock = System.Windows.Forms.DockStyle.None;
                            view.WindowsMediaPlayer.Dock = System.Windows.Forms.DockStyle.Fill;
                            view.WindowsMediaPlayer.URL = absoluteFilePath;
                            view.WindowsMediaPlayer.Ctlcontrols.play();
                            // The seek is applied after play is started; the player's position is
                            // in seconds.
                            view.WindowsMediaPlayer.Ctlcontrols.currentPosition = videoFileSeekPosition;
                        }; break;
                }
            },null);

        }

        /// <summary>
        /// True only after OpenForm has run at least once and the view is currently visible.
        /// </summary>
        public bool IsFormDisplayed => formDisplayed && view.Visible;
        bool formDisplayed;
        /// <summary>
        /// The first call shows the form and attaches the closing handler once; later calls only
        /// make it visible again.
        /// </summary>
        public void OpenForm() {
            if (!formDisplayed) {
                var form = (System.Windows.Forms.Form)view;
                form.Show();
                // A user close is cancelled and turned into a hide, so the form survives for
                // reuse; other close reasons go ahead.
                form.FormClosing += ((o, e) => {
                    HideForm();
                    if (e.CloseReason == System.Windows.Forms.CloseReason.UserClosing)
                        e.Cancel = true;
                });
                formDisplayed = true;
            }
            view.Visible=true;
        }

        /// <summary>
        /// Stopping first keeps a video from playing on while the form is hidden.
        /// </summary>
        public void HideForm() {
            view.WindowsMediaPlayer.Ctlcontrols.stop();
            view.Visible = false;
        }

        /// <summary>
        /// Disposes the form first, then releases the bitmap it was showing.
        /// </summary>
        public void Dispose() {
            ((System.Windows.Forms.Form)view).Dispose();
            DisplayedImage?.Dispose();
            DisplayedImage = null;
        }
    }
}
