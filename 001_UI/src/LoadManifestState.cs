/*
 * Fetches the manifest with a single GET request, decodes the reply into a hashtable and stores it
 * in NetApi along with its config version and asset addresses, then calls Finish to hand on to the
 * next loading step. A missing or unreadable reply leaves NetApi as it was and stops the step at
 * the retry prompt.
 */
using System.Collections;

/// <summary>
/// The first loading step: fetches the server's manifest (config files version, asset addresses,
/// translation info) into NetApi before the login.
/// </summary>
public class LoadManifestState : LoadBaseState
{
    public LoadManifestState(int step)
        : base(step)
    {
    }

    public override string Key
    {
        get
        {
            return "LoadManifestState";
        }
    }

    protected override SplashDataConfig.Phase CurrentPhase
    {
        get
        {
            return SplashDataConfig.Phase.LoadManifest;
        }
    }

    protected override void Prepare()
    {
        base.Prepare();
        LoaderInfo loader = GetLoaderInfo("manifest", NetApi.inst.BuildApiUrl("manifest"));
        loader.IsGet = true;
        batch.Add(loader);
        LoaderManager.inst.Add(batch, false);
    }

    protected override void OnAllFileFinish(LoaderBatch batch)
    {
        base.OnAllFileFinish(batch);
        LoaderInfo info = batch.GetResultInfo("manifest");
        // When ResData is null, the base call has already shown the retry prompt; CheckResult
        // shows it when the reply is not a JSON object. In either case Finish is not reached, so
        // the step waits until Retry runs Prepare again.
        if (info.ResData == null || !CheckResult(info))
        {
            return;
        }
        Hashtable manifest = Utils.Json2Object(Encryptor.LoaderDecode(info), true) as Hashtable;
        NetApi.inst.Manifest = manifest;
        if (manifest["config_version"] != null)
        {
            NetApi.inst.ConfigFilesVersion = manifest["config_version"].ToString();
        }
        IList assets = manifest["assets_addrs"] as IList;
        if (assets != null)
        {
            NetApi.inst.AssetsAddrs = new string[assets.Count];
            for (int i = 0; i < assets.Count; i++)
            {
                NetApi.inst.AssetsAddrs[i] = assets[i].ToString();
            }
        }
        Finish();
    }
}
