/*
 * Shares the open document by e-mail: the image is exported as a JPEG to the temporary folder,
 * the mail sender opens a new message with it attached, and the file is deleted once the compose
 * dialog has closed. An export that writes no file sends nothing. The document arrives with
 * NewDocumentCreated.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Common.Core.Events.DocumentEvents;
using Common.Core.Interfaces;
using Common.Core.Models.Email;
using Common.Core.Models.Export;
using Common.Infrastructure.DataModels;
using Common.Infrastructure.DataModels.Export.Models;
using Common.Infrastructure.Events.UIEvents;
using Common.Infrastructure.Logics;
using Common.Localizer.Helpers;
using Prism.Events;

namespace Aurora.TopToolbar.Models
{
    public class ShareModel
    {
        private readonly IEventAggregator _eventAggregator;
        private IImageDocument _document;

        /// <summary>
        /// The subscription is weak, so the owner keeps the model alive.
        /// </summary>
        public ShareModel()
        {
            _eventAggregator = EventContainer.EventInstance.EventAggregator;
            _eventAggregator.GetEvent<NewDocumentCreated>().Subscribe(OnNewDocumentCreated, ThreadOption.UIThread);
        }

        public async Task ShareByEmail()
        {
            if (_document?.ImageStorage?.ImageInfo == null)
            {
                return;
            }

            var size = _document.ImageStorage.ImageInfo.CurrentImageSize;
            string name = Path.GetFileNameWithoutExtension(_document.ImageStorage.ImageInfo.FileName);
            var parameters = new ExportParameters
            {
                ExportFilePath = Path.Combine(Path.GetTempPath(), string.IsNullOrEmpty(name) ? "Image" : name),
                FilePathOriginalMiddle = _document.ImagePath,
                Width = size.Width,
                Height = size.Height,
            };
            string path = parameters.ExportFilePath;

            _eventAggregator.GetEvent<ShowProgress>().Publish(new ProgressInfo("Exporting image...".Translate(), false));
            await new ImageExporter().Export(parameters, CancellationToken.None, _document);
            _eventAggregator.GetEvent<HideProgress>().Publish();

            if (!File.Exists(path))
            {
                return;
            }

            try
            {
                MailSenderFactory.Instance.GetMailSender().ShareFilesEmail(new[] { path });
            }
            finally
            {
                File.Delete(path);
            }
        }

        private void OnNewDocumentCreated(IImageDocument document)
        {
            _document = document;
        }
    }
}
