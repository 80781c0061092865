/*
 * Describes the map's gate spacing, stars needed per gate, fame thresholds and level-index-to-name
 * pairs, and serves them through a model that reads the first loaded config. Every model getter
 * finds the config whose id matches the first config's id. The list must therefore hold at least
 * one entry; with none, the lookup yields null and reading a field throws.
 */
using System.Collections.Generic;
using System.Linq;
using TabTale;

public class MapConfigData: IConfigData {
    public int[] fameLevels = new int[0];
    public string id;
    public int gateAfterEveryXLevels;
    public int[] starsRequiredToUnlockEachGate;
    public List<Pair<int, string>> levelStringNames;

    #region IConfigData implementation

    public string GetTableName () {
        return "map_config";
    }

    public bool IsBlob()
    {
        return true;
    }

    public string GetId()
    {
        return id;
    }

    public string ToLogString()
    {
        return string.Format("[MapConfigData: id={0}, gatesAfterEveryXLevels={1}, starsRequired={2}, levelStringNames={3}]", id,gateAfterEveryXLevels,"array","array");
    }

    /// <summary>
    /// starsRequiredToUnlockEachGate and levelStringNames get fresh containers and must be non-null
    /// here, while fameLevels keeps the same array reference as the source.
    /// </summary>
    public IConfigData Clone()
    {
        MapConfigData data = new MapConfigData();
        data.id = this.id;
        data.gateAfterEveryXLevels = this.gateAfterEveryXLevels;
        data.starsRequiredToUnlockEachGate = new int[starsRequiredToUnlockEachGate.Length]; 
        for(int i=0;i<starsRequiredToUnlockEachGate.Length;++i) {
            data.starsRequiredToUnlockEachGate[i] = starsRequiredToUnlockEachGate[i];
        }
        data.levelStringNames = new List<Pair<int, string>> ();
        foreach (Pair<int,string> pair in levelStringNames) {
            data.levelStringNames.Add(pair);
        }
        data.fameLevels = fameLevels;

        return data;
    }

    #endregion
}

public class MapConfigModel: ConfigModel<MapConfigData> {

    /// <summary>
    /// Returns the first config's id from inside the loop, or an empty string when the list is
    /// empty.
    /// </summary>
    private string GetDefaultId ()
    {
        var configs = _configs as List<MapConfigData>;
        foreach (var config in configs)
        {
            // We should have just 1 config
            return config.GetId ();
        }
        return string.Empty;
    }

    public int gateAfterEveryXLevels
    {
        get
        {
            return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).gateAfterEveryXLevels;
        }
    }

    public int[] starsRequiredToUnlockEachGate
    {
        get
        {
            return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).starsRequiredToUnlockEachGate;
        }
    }

    public List<Pair<int,string>> levelStringNames
    {
        get
        {
            return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).levelStringNames;
        }
    }

    /// <summary>
    /// Scans pairs in order and returns the name of the first pair whose First equals levelIndex;
    /// for pairs (1,"a"),(2,"b") an index of 2 gives "b". A null list gives an empty string, but an
    /// index with no matching pair gives null.
    /// </summary>
    public string GetLevelName(int levelIndex)
    {
        if (levelStringNames == null) {
            return string.Empty;
        }

        foreach(Pair<int, string> pair in levelStringNames)
        {
            if(pair.First == levelIndex)
            {
                return pair.Second;
            }
        }
        return null;
    }

    public int[] fameLevels
    {
        get
        {
            return _configs.FirstOrDefault(i => i.GetId() == GetDefaultId()).fameLevels;
        }
    }
}
