using System;

namespace PlayFab
{
    /// <summary>
    /// Delegate for handling a failure completion, e.g. Login failed
    /// </summary>
    public delegate void ErrorCallback(PlayFabError error);
}
