/*
 * Pages threads into the infinite scroller: the page supplies the first chunk, and each time the
 * end of the data is reached, another GetThreads request asks for more starting at offset
 * data.Length.
 */
using drataVio.core.actions;
using drataVio.models.messaging;

namespace prefabs.messaging {
    public class ThreadListScroller : InfiniteScroller<Thread> {
        public void SetData(Thread[] threads, int chunkSize, bool showIgnored) {
            _showIgnored = showIgnored;
            HandleNewData(threads.Length, chunkSize);
            SetDataAndReset(threads);
        }

        private void HandleNewData(int dataLength, int chunkSize) {
            // A short chunk marks the end: with chunkSize 20, receiving 20 keeps paging open,
            // while receiving 7 stops it.
            _eod = dataLength < chunkSize;
            _requestRunning = false;
        }

        protected override void OnEod() {
            // Skips when the end is known or a request is still running, so repeated end-of-data
            // events send one request at a time.
            if (_eod || _requestRunning) {
                return;
            }

            _requestRunning = true;
            // On failure only the running flag is cleared, so the next end-of-data event tries
            // again.
            new GetThreads(_showIgnored, data.Length).Run(
                result => {
                    HandleNewData(result.threads.Length, result.chunkSize);
                    if (result.threads.Length > 0) {
                        AddData(result.threads);
                    }
                }, fail => _requestRunning = false);
        }

        private bool _showIgnored;
        private bool _eod;
        private bool _requestRunning;
    }
}
