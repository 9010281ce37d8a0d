// Stand-in for PlayFab (no registry serves it here): the error type that GooglePlay.cs reports, and
// the client-models namespace that it imports.
namespace PlayFab
{
    public class PlayFabError
    {
        public string ErrorMessage;
        public string GenerateErrorReport() => ErrorMessage;
    }
}

namespace PlayFab.ClientModels
{
    /// <summary>Nothing in src/ uses a client model; this only gives the imported namespace a member.</summary>
    public class ClientModelsNamespace { }
}
