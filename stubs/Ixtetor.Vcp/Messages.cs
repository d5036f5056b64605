// Stand-in for the Ixtetor.Vcp UI message and notification services, written from the project's callers:
// Message.Confirm() shows a confirmation dialog and answers with the user's choice; Notify shows a toast.
// The host's layout holds <UiMessageAlert /> and <UiNotificationAlert />, which show them.
namespace Ixtetor.Vcp.AspNetCore.Components.Messages
{
    public enum UiMessageType
    {
        Info,
        Success,
        Warning,
        Error,
        Confirmation
    }

    public class UiMessageEventArgs : EventArgs
    {
        public UiMessageType MessageType { get; init; }
        public string Message { get; init; } = string.Empty;
        public string? Title { get; init; }
        public TaskCompletionSource<bool> Callback { get; } = new(TaskCreationOptions.RunContinuationsAsynchronously);
    }

    public interface IUiMessageService
    {
        event EventHandler<UiMessageEventArgs>? MessageReceived;

        Task<bool> Confirm(string message, string? title = null);

        Task Info(string message, string? title = null);

        Task Success(string message, string? title = null);

        Task Warn(string message, string? title = null);

        Task Error(string message, string? title = null);
    }

    public class UiMessageService : IUiMessageService
    {
        public event EventHandler<UiMessageEventArgs>? MessageReceived;

        public Task<bool> Confirm(string message, string? title = null) => Show(UiMessageType.Confirmation, message, title);

        public Task Info(string message, string? title = null) => Show(UiMessageType.Info, message, title);

        public Task Success(string message, string? title = null) => Show(UiMessageType.Success, message, title);

        public Task Warn(string message, string? title = null) => Show(UiMessageType.Warning, message, title);

        public Task Error(string message, string? title = null) => Show(UiMessageType.Error, message, title);

        private Task<bool> Show(UiMessageType type, string message, string? title)
        {
            var args = new UiMessageEventArgs { MessageType = type, Message = message, Title = title };
            MessageReceived?.Invoke(this, args);
            return type == UiMessageType.Confirmation && MessageReceived != null ? args.Callback.Task : Task.FromResult(true);
        }
    }
}

namespace Ixtetor.Vcp.AspNetCore.Components.Notifications
{
    public enum UiNotificationType
    {
        Info,
        Success,
        Warning,
        Error
    }

    public class UiNotificationEventArgs : EventArgs
    {
        public UiNotificationType NotificationType { get; init; }
        public string Message { get; init; } = string.Empty;
        public string? Title { get; init; }
    }

    public interface IUiNotificationService
    {
        event EventHandler<UiNotificationEventArgs>? NotificationReceived;

        Task Info(string message, string? title = null);

        Task Success(string message, string? title = null);

        Task Warn(string message, string? title = null);

        Task Error(string message, string? title = null);
    }

    public class UiNotificationService : IUiNotificationService
    {
        public event EventHandler<UiNotificationEventArgs>? NotificationReceived;

        public Task Info(string message, string? title = null) => Show(UiNotificationType.Info, message, title);

        public Task Success(string message, string? title = null) => Show(UiNotificationType.Success, message, title);

        public Task Warn(string message, string? title = null) => Show(UiNotificationType.Warning, message, title);

        public Task Error(string message, string? title = null) => Show(UiNotificationType.Error, message, title);

        private Task Show(UiNotificationType type, string message, string? title)
        {
            NotificationReceived?.Invoke(this, new UiNotificationEventArgs { NotificationType = type, Message = message, Title = title });
            return Task.CompletedTask;
        }
    }
}
