// Stand-in for Stan's Assets' GP_GCM_RegistrationResult: the outcome of a Google Cloud Messaging registration.
public class GP_GCM_RegistrationResult
{
    internal GP_GCM_RegistrationResult(bool isSuccess)
    {
        this.isSuccess = isSuccess;
    }

    public bool isSuccess { get; private set; }
}
