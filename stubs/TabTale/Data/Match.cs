// Stand-in for the maker's framework match, level, progress and settings state (not available
// here): the current match, per-level results, overall progress and the sound switches.
using System;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;

namespace TabTale
{
    /// <summary>
    /// How a match ended; Completed and Won open the next level.
    /// </summary>
    public enum MatchStatus
    {
        Completed,
        Quit,
        Won,
        Lost
    }

    /// <summary>
    /// Sent when a match ends.
    /// </summary>
    public class MatchEndSignal : Signal
    {
    }

    /// <summary>
    /// The player's side of the current match.
    /// </summary>
    public class MatchPlayerData
    {
        public int score;
    }

    /// <summary>
    /// Saved current match.
    /// </summary>
    public class MatchStateData : IStateData
    {
        public string level = "1";
        public MatchPlayerData player = new MatchPlayerData();

        public string GetStateName()
        {
            return "matchState";
        }
    }

    /// <summary>
    /// The match being played. Score and progress are written to the level's state as they are set,
    /// keeping the best; EndMatch opens the next level on a win and sends MatchEndSignal.
    /// </summary>
    public class MatchStateModel : StateModel<MatchStateData>
    {
        [Inject]
        public LevelStateModel levelStateModel { get; set; }

        [Inject]
        public CurrencyStateModel currencyStateModel { get; set; }

        [Inject]
        public ProgressStateModel progressStateModel { get; set; }

        [Inject]
        public MatchEndSignal matchEndSignal { get; set; }

        public MatchPlayerData Player
        {
            get { return _data.player; }
        }

        public string GetLevel()
        {
            return _data.level;
        }

        public void StartMatchInLevel(string levelId)
        {
            _data.level = levelId;
            _data.player = new MatchPlayerData();
            Save();
        }

        public void SetScore(int score)
        {
            _data.player.score = score;
            Save();
            levelStateModel.SetScore(_data.level, score);
        }

        /// <summary>
        /// With keepBest a lower value leaves the saved one in place.
        /// </summary>
        public void SetProgress(Enum type, int value, bool keepBest)
        {
            levelStateModel.SetProgress(_data.level, type, value, keepBest);
        }

        public void IncreaseCurrencyEarned(Enum currency, int amount)
        {
            currencyStateModel.IncreaseCurrency(currency, amount);
        }

        public void EndMatch(MatchStatus status)
        {
            bool completed = status == MatchStatus.Completed || status == MatchStatus.Won;
            int number;
            if (completed && int.TryParse(_data.level, out number))
            {
                levelStateModel.OpenLevel((number + 1).ToString());
            }
            progressStateModel.ReportMatch(_data.level, _data.player.score, completed);
            matchEndSignal.Dispatch();
        }
    }

    /// <summary>
    /// One level's best score and progress values (keyed by name, e.g. "OBJECTIVE_STARS").
    /// </summary>
    public class LevelStateData
    {
        public string id;
        public int score;
        public List<GameElementData> progress = new List<GameElementData>();
    }

    /// <summary>
    /// Saved levels.
    /// </summary>
    public class LevelListStateData : IStateData
    {
        public List<LevelStateData> levels = new List<LevelStateData>();

        public string GetStateName()
        {
            return "levelState";
        }
    }

    /// <summary>
    /// Per-level results. Level "1" is open from the start; a level never reached reads as an entry with
    /// no progress, and a progress value never set reads as 0.
    /// </summary>
    public class LevelStateModel : StateModel<LevelListStateData>
    {
        public LevelStateModel()
        {
            Saved("1");
        }

        /// <summary>The level's results as they are now: a copy, so later results leave it as it was.</summary>
        public LevelStateData GetLevel(string id)
        {
            LevelStateData level = Find(id) ?? new LevelStateData { id = id };
            return new LevelStateData
            {
                id = id,
                score = level.score,
                progress = level.progress.Select(p => new GameElementData(p.type, p.key, p.value)).ToList()
            };
        }

        public GameElementData GetLevelProgress(string levelId, Enum type)
        {
            string key = type.ToString();
            LevelStateData level = Find(levelId);
            GameElementData value = level == null ? null : level.progress.FirstOrDefault(p => p.key == key);
            return value ?? new GameElementData(GameElementType.State, key, 0);
        }

        public void OpenLevel(string id)
        {
            Saved(id);
            Save();
        }

        public void SetScore(string levelId, int score)
        {
            LevelStateData level = Saved(levelId);
            level.score = Math.Max(level.score, score);
            Save();
        }

        public void SetProgress(string levelId, Enum type, int value, bool keepBest)
        {
            string key = type.ToString();
            LevelStateData level = Saved(levelId);
            GameElementData saved = level.progress.FirstOrDefault(p => p.key == key);
            if (saved == null)
            {
                level.progress.Add(new GameElementData(GameElementType.State, key, value));
            }
            else if (!keepBest || value > saved.value)
            {
                saved.value = value;
            }
            Save();
        }

        private LevelStateData Find(string id)
        {
            return _data.levels.FirstOrDefault(l => l.id == id);
        }

        private LevelStateData Saved(string id)
        {
            LevelStateData level = Find(id);
            if (level == null)
            {
                level = new LevelStateData { id = id };
                _data.levels.Add(level);
            }
            return level;
        }
    }

    /// <summary>
    /// Saved overall progress.
    /// </summary>
    public class ProgressStateData : IStateData
    {
        public int maxLevel;
        public int topScore;

        public string GetStateName()
        {
            return "progressState";
        }
    }

    /// <summary>
    /// The highest level completed and the best match score.
    /// </summary>
    public class ProgressStateModel : StateModel<ProgressStateData>
    {
        public int GetMaxLevel()
        {
            return _data.maxLevel;
        }

        public int GetTopScore()
        {
            return _data.topScore;
        }

        public void ReportMatch(string levelId, int score, bool completed)
        {
            int number;
            if (completed && int.TryParse(levelId, out number))
            {
                _data.maxLevel = Math.Max(_data.maxLevel, number);
            }
            _data.topScore = Math.Max(_data.topScore, score);
            Save();
        }
    }

    /// <summary>
    /// Saved sound switches, both on at first.
    /// </summary>
    public class SettingsStateData : IStateData
    {
        public bool soundOn = true;
        public bool musicOn = true;

        public string GetStateName()
        {
            return "settingsState";
        }
    }

    /// <summary>
    /// Sound and music on or off.
    /// </summary>
    public class SettingsStateModel : StateModel<SettingsStateData>
    {
        public bool SoundOn()
        {
            return _data.soundOn;
        }

        public bool MusicOn()
        {
            return _data.musicOn;
        }

        public void ToggleSound()
        {
            _data.soundOn = !_data.soundOn;
            Save();
        }

        public void ToggleMusic()
        {
            _data.musicOn = !_data.musicOn;
            Save();
        }
    }
}
