/// <summary>
/// Graph API paths the game asks Facebook for.
/// </summary>
public static class GraphUtil
{
    /// <summary>
    /// The profile picture of a user ("me" or an id) at the given size, e.g. "/me/picture?width=200&height=200".
    /// </summary>
    public static string GetPictureQuery(string id, int width, int height)
    {
        return string.Format("/{0}/picture?width={1}&height={2}", id, width, height);
    }
}
