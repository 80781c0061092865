/*
 * Holds one fan-bonus config record and exposes it through a model that reads the first loaded
 * record. The record has per-key username and message lists plus global tips. Each model property
 * finds the record whose id equals the first config's id, so at least one config must be loaded
 * before any property is read.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;

public class FanBonusConfigData: IConfigData {
    public string id;
    public Dictionary<string, List<string>> usernames = new Dictionary<string, List<string>>();
    public Dictionary<string, List<string>> messages = new Dictionary<string, List<string>>();    
    public Dictionary<string, string> globalTips = new Dictionary<string, string>();

    #region IConfigData implementation

    public string GetTableName () {
        return "fan_bonus_config";
    }

    public string GetId () {
        return id;
    }
    
    public string ToLogString() {
        return ToString();
    }

    public bool IsBlob()
    {
        return true;
    }

    /// <summary>
    /// The three dictionaries are new, but the List values inside usernames and messages are the
    /// same instances as in the source, so editing one of those lists is seen by both.
    /// </summary>
    public IConfigData Clone()
    {
        return new FanBonusConfigData()
        {
            id = id,
            usernames = new Dictionary<string,List<string>>(usernames),
            messages = new Dictionary<string,List<string>>(messages),
            globalTips = new Dictionary<string, string>(globalTips)
        };
    }

    #endregion
}

public class FanBonusConfigModel : ConfigModel<FanBonusConfigData> {

    /// <summary>
    /// Returns the first config's id from inside the loop, or an empty string when the list is
    /// empty.
    /// </summary>
    private string GetDefaultId () {
        var configs = _configs as List<FanBonusConfigData>;
        foreach (var config in configs) {
            // We should have just 1 config
            return config.GetId ();
        }
        return string.Empty;
    }

    public Dictionary<string, List<string>> usernames {
        get {
			return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).usernames;
        }
    }

    public Dictionary<string, List<string>> messages {
        get
        {
			return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).messages;
        }
    }

    public Dictionary<string, string> globalTips {
        get
        {
			return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).globalTips;
        }
    }
}
