/*
 * Stores lists of titles and descriptions in a non-blob config and serves them through a model
 * that reads the config whose id matches the first loaded one. At least one config must be loaded,
 * since an empty list makes the lookup null.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;

public class TitleConfigData: IConfigData {
    public string id;
    public List<string> titles = new List<string>();
    public List<string> descriptions = new List<string> ();

    #region IConfigData implementation

    public string GetTableName () {
        return "title_config";
    }

    public string GetId () {
        return id;
    }

    public string ToLogString() {
        return ToString();
    }

    public bool IsBlob()
    {
        return false;
    }

    /// <summary>
    /// Both lists are new containers holding the same strings, so adding to the clone's lists
    /// leaves the source unchanged.
    /// </summary>
    public IConfigData Clone()
    {
        return new TitleConfigData()
        {
            id = id,
            titles = new List<string>(titles),
            descriptions = new List<string>(descriptions),
        };
    }

    #endregion
}

public class TitleConfigModel: ConfigModel<TitleConfigData> {

    private string GetDefaultId () {
        var configs = _configs as List<TitleConfigData>;
        foreach (var config in configs) {
            // We should have just 1 config
            return config.GetId ();
        }
        return string.Empty;
    }

    public List<string> titles {
        get {
            return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).titles;
        }
    }

    public List<string> descriptions {
        get {
            return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).descriptions;
        }
    }
}
