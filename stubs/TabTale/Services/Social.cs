// Stand-in for the maker's social layer (framework, game services and the social network not available here): the
// local player signs in, named by the setting GAME_PLAYER_NAME, else "Player"; scores stay local; no friends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using strange.extensions.signal.impl;
using UnityEngine;

namespace TabTale
{
    /// <summary>Asks the game service to show its achievements.</summary>
    public class RequestShowAchievementsSignal : Signal
    {
    }

    /// <summary>Asks the game service to show its leaderboards.</summary>
    public class RequestShowLeaderboardSignal : Signal
    {
    }

    /// <summary>Social network login finished: success and the user id.</summary>
    public class SocialNetworkLoginCompletedSignal : Signal<bool, string>
    {
    }

    /// <summary>Friends' scores were refreshed for these levels.</summary>
    public class RelationshipsScoresUpdateSignal : Signal<HashSet<string>>
    {
    }

    /// <summary>The friend list was refreshed.</summary>
    public class RelationshipsUpdateSignal : Signal
    {
    }

    /// <summary>
    /// The game service (sign-in and leaderboards).
    /// </summary>
    public interface ISocialService
    {
        bool IsAuthenticated { get; }

        event Action<bool> onAuthenticateEvent;

        void Authenticate();

        void SetPlayerScore(string leaderboardId, int score);
    }

    /// <summary>
    /// The social network account.
    /// </summary>
    public interface ISocialNetworkService
    {
        bool IsLoggedIn { get; }

        string UserId { get; }

        void Login();
    }

    /// <summary>
    /// Refreshes friends and their scores from the server.
    /// </summary>
    public interface ISocialSync
    {
        void RefreshRelationsScores(string levelId);

        void RefreshRelationships();
    }

    /// <summary>
    /// A leaderboard's best score of the local player.
    /// </summary>
    public class LeaderboardScoreData
    {
        public string leaderboardId;
        public int score;
    }

    /// <summary>
    /// The local player's social identity (set on the social network login) and own best leaderboard scores.
    /// </summary>
    public class SocialStateData : IStateData
    {
        public string facebookId;
        public string playerName;
        public List<LeaderboardScoreData> leaderboards = new List<LeaderboardScoreData>();

        public string GetStateName()
        {
            return "socialState";
        }
    }

    /// <summary>
    /// The local player as the social layer knows it; once signed in, the player's picture has an address of its own.
    /// </summary>
    public class SocialStateModel : StateModel<SocialStateData>
    {
        public static string LocalPlayerName
        {
            get
            {
                string name = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
                return string.IsNullOrEmpty(name) ? "Player" : name;
            }
        }

        public string GetPlayerName()
        {
            return _data.playerName;
        }

        public string GetPlayerId()
        {
            return _data.facebookId;
        }

        public AssetData GetProfileImage()
        {
            string address = string.IsNullOrEmpty(_data.facebookId) ? string.Empty : "local://pictures/" + Uri.EscapeDataString(_data.facebookId);
            return new AssetData { id = "profileImage", value = address };
        }

        /// <summary>Signs the local player in; the id is derived from the name.</summary>
        public void LogInLocalPlayer()
        {
            _data.playerName = LocalPlayerName;
            _data.facebookId = "local:" + LocalPlayerName;
            Save();
        }

        /// <summary>Keeps the higher of the saved and the new score.</summary>
        public void SetBestScore(string leaderboardId, int score)
        {
            LeaderboardScoreData saved = _data.leaderboards.FirstOrDefault(l => l.leaderboardId == leaderboardId);
            if (saved == null)
            {
                _data.leaderboards.Add(new LeaderboardScoreData { leaderboardId = leaderboardId, score = score });
            }
            else
            {
                saved.score = Math.Max(saved.score, score);
            }
            Save();
        }
    }

    /// <summary>
    /// The game service for the local player: sign-in always succeeds; scores are kept as the player's own best.
    /// Asked to show achievements or leaderboards, it logs what it holds.
    /// </summary>
    public class LocalSocialService : ISocialService
    {
        [Inject]
        public SocialStateModel socialStateModel { get; set; }

        [Inject]
        public RequestShowLeaderboardSignal requestShowLeaderboardSignal { get; set; }

        [Inject]
        public RequestShowAchievementsSignal requestShowAchievementsSignal { get; set; }

        public event Action<bool> onAuthenticateEvent;

        public bool IsAuthenticated { get; private set; }

        [PostConstruct]
        public void Init()
        {
            requestShowLeaderboardSignal.AddListener(ShowLeaderboards);
            requestShowAchievementsSignal.AddListener(ShowAchievements);
        }

        public void Authenticate()
        {
            IsAuthenticated = true;
            if (onAuthenticateEvent != null)
            {
                onAuthenticateEvent(true);
            }
        }

        public void SetPlayerScore(string leaderboardId, int score)
        {
            socialStateModel.SetBestScore(leaderboardId ?? string.Empty, score);
        }

        private void ShowLeaderboards()
        {
            Debug.Log("Leaderboards of " + SocialStateModel.LocalPlayerName + ": "
                + string.Join(", ", socialStateModel.GetState().leaderboards.Select(l => l.leaderboardId + " " + l.score)));
        }

        private void ShowAchievements()
        {
            Debug.Log("Achievements of " + SocialStateModel.LocalPlayerName);
        }
    }

    /// <summary>
    /// The social network account of the local player; a login lasts across sessions, as the network's token would.
    /// </summary>
    public class LocalSocialNetworkService : ISocialNetworkService
    {
        [Inject]
        public SocialStateModel socialStateModel { get; set; }

        [Inject]
        public SocialNetworkLoginCompletedSignal socialNetworkLoginCompletedSignal { get; set; }

        public bool IsLoggedIn
        {
            get { return !string.IsNullOrEmpty(UserId); }
        }

        public string UserId
        {
            get { return socialStateModel.GetPlayerId(); }
        }

        public void Login()
        {
            socialStateModel.LogInLocalPlayer();
            socialNetworkLoginCompletedSignal.Dispatch(true, UserId);
        }
    }

    /// <summary>
    /// One player's score on a level.
    /// </summary>
    public class ScoreData
    {
        public string playerId;
        public int score;
    }

    /// <summary>
    /// A friend shared by the social network.
    /// </summary>
    public class RelationshipStateData
    {
        public string id;
    }

    /// <summary>
    /// The friend list. The local player has no friends, so it is empty.
    /// </summary>
    public class RelationshipStateModel
    {
        public IEnumerable<RelationshipStateData> GetAllSharedState()
        {
            return Enumerable.Empty<RelationshipStateData>();
        }

        public int GetFriendCount()
        {
            return 0;
        }

        public string GetFriendImage(string id)
        {
            return string.Empty;
        }

        public string GetFriendName(string id)
        {
            return string.Empty;
        }

        public int GetFriendMaxLevel(string id)
        {
            return 0;
        }

        public int GetFriendTopScore(string id)
        {
            return 0;
        }
    }

    /// <summary>
    /// Scores by level as the last refresh found them: only the local player's own.
    /// </summary>
    public class RelationshipScoreStateModel
    {
        private readonly Dictionary<string, List<ScoreData>> scores = new Dictionary<string, List<ScoreData>>();

        public List<ScoreData> GetScores(string levelId)
        {
            List<ScoreData> levelScores;
            return scores.TryGetValue(levelId, out levelScores) ? new List<ScoreData>(levelScores) : new List<ScoreData>();
        }

        public void SetScores(string levelId, List<ScoreData> levelScores)
        {
            scores[levelId] = levelScores;
        }
    }

    /// <summary>
    /// Refreshes from local data: the player's own level score, no friends. The update signals go out later, as a
    /// server's answers would: one request at a time, each answer some frames after the one before it.
    /// </summary>
    public class LocalSocialSync : ISocialSync
    {
        private const int AnswerFrames = 10;
        private int answerFrame;

        [Inject]
        public ISocialNetworkService socialNetworkService { get; set; }

        [Inject]
        public LevelStateModel levelStateModel { get; set; }

        [Inject]
        public RelationshipScoreStateModel relationshipScoreStateModel { get; set; }

        [Inject]
        public RelationshipsScoresUpdateSignal relationshipsScoresUpdateSignal { get; set; }

        [Inject]
        public RelationshipsUpdateSignal relationshipsUpdateSignal { get; set; }

        public void RefreshRelationsScores(string levelId)
        {
            List<ScoreData> levelScores = new List<ScoreData>();
            int score = levelStateModel.GetLevel(levelId).score;
            if (socialNetworkService.IsLoggedIn && score > 0)
            {
                levelScores.Add(new ScoreData { playerId = socialNetworkService.UserId, score = score });
            }
            relationshipScoreStateModel.SetScores(levelId, levelScores);
            RoutineManager.Core.startRoutine(Answer(() => relationshipsScoresUpdateSignal.Dispatch(new HashSet<string> { levelId })));
        }

        public void RefreshRelationships()
        {
            RoutineManager.Core.startRoutine(Answer(relationshipsUpdateSignal.Dispatch));
        }

        private IEnumerable Answer(Action dispatch)
        {
            int due = answerFrame = Math.Max(answerFrame, Time.frameCount) + AnswerFrames;
            while (Time.frameCount < due)
            {
                yield return null;
            }
            dispatch();
        }
    }

    /// <summary>
    /// Remote pictures; nothing is downloaded here, so each address answers with a blank picture.
    /// </summary>
    public class RemoteImageService
    {
        public WWW getCachedWWW(string url)
        {
            return new WWW();
        }
    }
}
