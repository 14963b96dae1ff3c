/// <summary>
/// 一个平台上的商品（iap_platform / iap_platform_new）：platform、product_id；合并配置里product_id
/// 中的"{project}"换成当前项目名。
/// </summary>
public class IAPPlatformInfo : BaseInfo
{
    [Config(Name = "platform")]
    public string platform;
    [Config(Name = "product_id")]
    public string product_id;

    public string GetProductID(string project)
    {
        // For "{project}.gold1" and project "abc", gives "abc.gold1"; a null product id stays
        // null.
        return product_id != null ? product_id.Replace("{project}", project) : null;
    }
}
