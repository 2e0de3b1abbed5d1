// Stand-in for PlayFab's error types: the error code and message a failed call reports (and the PlayFab.Json and PlayFab.DataModels namespaces the game imports).
namespace PlayFab
{
    public enum PlayFabErrorCode { Unknown, NotAuthenticated, InvalidParams, AccountNotFound, AccountBanned, InsufficientFunds, NameNotAvailable, LinkedAccountAlreadyClaimed, UsersAlreadyFriends, NotFriends, InvalidReceipt }

    public class PlayFabError
    {
        public PlayFabErrorCode Error;
        public string ErrorMessage;
        public string GenerateErrorReport() => Error + ": " + ErrorMessage;
    }
}
namespace PlayFab.Json { }
namespace PlayFab.DataModels { }
