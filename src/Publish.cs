// The store identity of the game (used for the Rate link).
[System.Serializable]
public class Publish
{
    public string applicationId;

    public string androidAppID()
    {
        return applicationId;
    }
}
