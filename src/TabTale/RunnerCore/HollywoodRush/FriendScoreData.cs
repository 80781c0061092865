/*
 * Holds a friend's sprite, relationship data, score (starting at -1) and url.
 */
using UnityEngine;

namespace TabTale.RunnerCore.HollywoodRush
{
    public class FriendScoreData
    {
        public Sprite sprite;

        public RelationshipStateData data;

        public int score = -1; 
        public string url = string.Empty;
    }
}
