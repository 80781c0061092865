using System.Collections.Generic;
using TabTale.RunnerCore.HollywoodRush;
using UnityEngine;

namespace TabTale.RunnerCore
{
    /// <summary>
    /// Lays a line of coins as its own children, in its local space (z along the way, y up), so
    /// the coins follow wherever the arc is placed afterwards: a jump arc over an obstacle, the
    /// trajectory of the bubble bounce, or the costume's skyline. FreeAll returns every pickup it
    /// laid to the pickup pool. Arcs are pooled from "Specials/" under the id "Arc".
    /// </summary>
    public class Arc : MonoBehaviour, ITransformable, IIdentifiable
    {
        public enum Origin
        {
            START,
            MIDDLE,
            END
        }

        private string coinPrefab = "SoftCurrency";

        /// <summary>
        /// Made on first use, so copies of the template never share one list.
        /// </summary>
        private List<Pickup> _pickups;

        public string id
        {
            get
            {
                return "Arc";
            }
        }

        public Transform selfTransform
        {
            get
            {
                return transform;
            }
        }

        /// <summary>
        /// A jump of the given length and height, one coin every spacing (ends included), placed
        /// so that the arc starts, peaks or ends at the arc's position.
        /// </summary>
        public void SpawnArc(float length, float height, float spacing, Origin origin)
        {
            float start = origin == Origin.START ? 0f : origin == Origin.MIDDLE ? -length * 0.5f : -length;
            int count = Mathf.FloorToInt(length / spacing) + 1;
            float step = count > 1 ? length / (count - 1) : 0f;

            for (int i = 0; i < count; ++i)
            {
                float ratio = count > 1 ? (float)i / (count - 1) : 0.5f;
                AddCoin(new Vector3(0f, 4f * height * ratio * (1f - ratio), start + i * step));
            }
        }

        /// <summary>
        /// The path of a jump taken at speed for duration, with curve giving the height ratio over
        /// the jump: coins about every spacing, heightOffset above the path. The reward, if any,
        /// takes the landing spot, so it goes to whoever lands in this lane.
        /// </summary>
        public void SpawnJumpTrajectory(float speed, float heightOffset, float height, float duration, AnimationCurve curve, Pickup reward, float spacing)
        {
            float length = speed * duration;
            int count = Mathf.Max(1, Mathf.RoundToInt(length / spacing));

            for (int i = 1; i <= count; ++i)
            {
                float ratio = (float)i / count;
                Vector3 position = new Vector3(0f, heightOffset + curve.Evaluate(ratio) * height, ratio * length);

                if (i == count && reward != null)
                {
                    Place(reward, position);
                }
                else
                {
                    AddCoin(position);
                }
            }
        }

        /// <summary>
        /// A line of coins at height, from startDistance ahead for length, one every spacing. It
        /// starts in lane and, after each row of rowLength coins, moves to a neighbouring lane with
        /// laneChangeChance. Lanes are offset as the runner's lane rails are.
        /// </summary>
        public void SpawnSkyLine(Lane lane, float length, float height, float startDistance, int rowLength, float laneChangeChance, float spacing)
        {
            Waypoint[] rails = PlayerController.player.waypoints;

            int laneIndex = (int)lane >> 1;
            int count = Mathf.FloorToInt(length / spacing) + 1;

            for (int i = 0; i < count; ++i)
            {
                if (i > 0 && i % rowLength == 0 && Random.value < laneChangeChance)
                {
                    laneIndex = laneIndex == 1 ? (Random.value < 0.5f ? 0 : 2) : 1;
                }

                // The lane rail's sideways offset from the arc, so the coins lie on the rail.
                float side = -rails[laneIndex].DistanceFromForwardDirection(transform.position);
                AddCoin(new Vector3(side, height, startDistance + i * spacing));
            }
        }

        public void FreeAll()
        {
            if (_pickups == null)
            {
                return;
            }

            for (int i = 0, count = _pickups.Count; i < count; ++i)
            {
                Pickup.FreeToPool(_pickups[i]);
            }

            _pickups.Clear();
        }

        /// <summary>
        /// Coins of one arc chain their pickup sound upward.
        /// </summary>
        private void AddCoin(Vector3 localPosition)
        {
            Pickup coin = Pickup.Create(coinPrefab);
            Place(coin, localPosition);

            Currency currency = coin as Currency;
            if (currency != null)
            {
                currency.isPitchChained = true;
            }
        }

        private void Place(Pickup pickup, Vector3 localPosition)
        {
            pickup.ResetFromPool();

            Transform pickupTransform = pickup.transform;
            pickupTransform.parent = transform;
            pickupTransform.localPosition = localPosition;
            pickupTransform.localRotation = Quaternion.identity;
            pickupTransform.localScale = Vector3.one;

            if (_pickups == null)
            {
                _pickups = new List<Pickup>();
            }

            _pickups.Add(pickup);
        }
    }
}
