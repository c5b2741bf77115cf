/*
 * Holds a hub client's connection flags and status text, and raises OnChange after each SetState
 * so subscribers can react.
 */
namespace Pelrifen.Domain.Utils
{
    public class HubClientState
    {
        public bool IsConnected { get; set; } = false;
        public bool IsSyncConnected { get; set; } = false;
        public bool IsDisable { get; set; } = true;
        public string ConnectionStatus { get; set; }

        public event Action OnChange;

        public void SetState(bool isConnected, string connectionStatus)
        {
            IsConnected = isConnected;
            ConnectionStatus = connectionStatus;
            IsDisable = !isConnected;
            NotifyStateChanged();
        }

        /// <summary>
        /// Both overloads keep IsDisable the inverse of IsConnected, which the defaults already
        /// satisfy. The two-argument one leaves IsSyncConnected as it was.
        /// </summary>
        public void SetState(bool isConnected, bool isSyncConnected, string connectionStatus)
        {
            IsConnected = isConnected;
            IsSyncConnected = isSyncConnected;
            ConnectionStatus = connectionStatus;
            IsDisable = !isConnected;
            NotifyStateChanged();
        }
        /// <summary>
        /// Handlers run on the caller's thread; with no subscribers, nothing happens.
        /// </summary>
        private void NotifyStateChanged() => OnChange?.Invoke();
    }
}
