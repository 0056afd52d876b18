/*
 * Backs the last batch screen. Start runs the batch on a worker thread through a new
 * BatchProcessingModel and shows which set is being processed out of how many; at the end it says
 * how many files were written to the output folder, or that the batch was cancelled, and names the
 * sets that could not be exported. Cancel asks the run to stop while it runs; Close, once it has
 * ended, closes the batch and returns to where the user was.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Common.BatchProcessing.Models;
using Common.Localizer.Helpers;
using Common.MVVM;
using Prism.Commands;

namespace Common.BatchProcessing.ViewModels
{
    public class BatchProcessViewModel : ObservableItem
    {
        private readonly BatchSettings _settings;
        private CancellationTokenSource _cancellation;
        private bool _isRunning;
        private int _count;
        private int _done;
        private string _status;

        public BatchProcessViewModel(BatchSettings settings)
        {
            _settings = settings;
            CancelCommand = new DelegateCommand(() => _cancellation.Cancel(), () => IsRunning);
            CloseCommand = new DelegateCommand(BatchProcessingModule.CloseBatch, () => !IsRunning);
        }

        public bool IsRunning
        {
            get => _isRunning;
            private set
            {
                _isRunning = value;
                RaisePropertyChanged(() => IsRunning);
                CancelCommand.RaiseCanExecuteChanged();
                CloseCommand.RaiseCanExecuteChanged();
            }
        }

        public int Count
        {
            get => _count;
            private set
            {
                _count = value;
                RaisePropertyChanged(() => Count);
            }
        }

        /// <summary>
        /// The sets finished so far.
        /// </summary>
        public int Done
        {
            get => _done;
            private set
            {
                _done = value;
                RaisePropertyChanged(() => Done);
            }
        }

        public string Status
        {
            get => _status;
            private set
            {
                _status = value;
                RaisePropertyChanged(() => Status);
            }
        }

        public DelegateCommand CancelCommand { get; }

        public DelegateCommand CloseCommand { get; }

        public async void Start()
        {
            if (IsRunning)
            {
                return;
            }

            _cancellation = new CancellationTokenSource();
            var token = _cancellation.Token;
            var sets = _settings.Sets.ToList();
            Count = sets.Count;
            Done = 0;
            IsRunning = true;

            // Made on the UI thread, so the reports arrive there.
            var progress = new Progress<int>(index =>
            {
                Done = index;
                Status = string.Format("Processing {0} of {1}: {2}".Translate(), index + 1, sets.Count, sets[index].Name);
            });
            var failed = await Task.Run(() => new BatchProcessingModel().Run(_settings, progress, token));

            Done = token.IsCancellationRequested ? Done : Count;
            Status = token.IsCancellationRequested
                ? "The batch was cancelled.".Translate()
                : string.Format("{0} of {1} images exported to {2}".Translate(), Count - failed.Count, Count, _settings.ExportParameters.ExportFileDirectoryPath);
            if (failed.Count > 0)
            {
                Status += "\n" + "These could not be exported:".Translate() + "\n" + string.Join("\n", failed.Select(set => set.Name));
            }

            IsRunning = false;
        }
    }
}
