/// <summary>
/// Value record of one listed app: name, description, image links, store link and package.
/// </summary>
public struct AppItem                                         //进阶游戏
{
    public string AppName;
    public string Description;
    public string IconUrl;
    public string PreviewUrl;
    public string StoreUrl;
    public string Package;
}
