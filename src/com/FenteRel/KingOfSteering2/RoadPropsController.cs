/*
 * Randomizes a road's pre-placed props once in Awake: for small signs, speed cameras, checkpoints
 * and pools it draws a count, activates that many objects at distinct random indices and destroys
 * every object left inactive. Objects already active in the scene survive whatever is drawn.
 * Paired categories draw twice the count and split the indices, giving each of the two lists the
 * same number of newly active objects.
 */
using System.Collections.Generic;
using UnityEngine;

namespace com.FenteRel.KingOfSteering2
{
    public partial class RoadPropsController : MonoBehaviour
    {
        #region Serialization

        /// <summary>
        /// Each min/max pair feeds Random.Range(int, int), whose upper bound is exclusive: 3 and 6
        /// yield a count of 3, 4 or 5.
        /// </summary>
        public int minPools = 3;
        public int maxPools = 6;

        public int minCheckPoints = 3;
        public int maxCheckPoints = 6;

        public int minSpeedCameras = 3;
        public int maxSpeedCameras = 6;

        public int minSmallSigns = 3;
        public int maxSmallSigns = 6;
        public List<GameObject> pools;
        public List<GameObject> leftCheckPoints, rightCheckPoints, policeLeftCheckPoints, policeRightCheckPoints;
        public List<GameObject> leftSpeedCameras, rightSpeedCameras;
        public List<GameObject> leftSmallSigns, rightSmallSigns;
        #endregion

        #region System Methods
        void Awake()
        {
            LoadDefaultSmallSigns();
            LoadDefaultSpeedCamera();
            LoadDefaultCheckPoints();
            LoadDefaultPools();
        }
      

        void LoadDefaultSmallSigns()
        {
            // With count 4, eight distinct indices are drawn from 0 to leftSmallSigns.Count - 1;
            // even positions pick left signs and odd positions right signs, so each side gets
            // four, and right indices also come from the left list's range.
            var count = UnityEngine.Random.Range(minSmallSigns, maxSmallSigns);
            List<int> indexes = GetRandomUniqueList(count * 2, 0, leftSmallSigns.Count);

            for (int i = 0; i < indexes.Count; i += 2)
            {
                leftSmallSigns[indexes[i]].SetActive(true);
                rightSmallSigns[indexes[i + 1]].SetActive(true);
            }

            for (int i = 0; i < leftSmallSigns.Count; i++)
            {
                if (leftSmallSigns[i].activeSelf != true)
                {
                    Destroy(leftSmallSigns[i]);
                }
            }
            for (int i = 0; i < rightSmallSigns.Count; i++)
            {
                if (rightSmallSigns[i].activeSelf != true)
                {
                    Destroy(rightSmallSigns[i]);
                }
            }
        }
        void LoadDefaultSpeedCamera()
        {
            var count = UnityEngine.Random.Range(minSpeedCameras, maxSpeedCameras);
            // Same scheme as the signs: twice the count in distinct indices, used alternately for
            // the left and right camera lists.
            List<int> indexes = GetRandomUniqueList(count * 2, 0, leftSpeedCameras.Count);

            for (int i = 0; i < indexes.Count; i += 2)
            {
                leftSpeedCameras[indexes[i]].SetActive(true);
                rightSpeedCameras[indexes[i + 1]].SetActive(true);
            }

            for (int i = 0; i < leftSpeedCameras.Count; i++)
            {
                if (leftSpeedCameras[i].activeSelf != true)
                {
                    Destroy(leftSpeedCameras[i]);
                }
            }
            for (int i = 0; i < rightSpeedCameras.Count; i++)
            {
                if (rightSpeedCameras[i].activeSelf != true)
                {
                    Destroy(rightSpeedCameras[i]);
                }
            }
        }

        void LoadDefaultPools()
        {
            var count = UnityEngine.Random.Range(minPools, maxPools);
            // Pools form a single list, so only count indices are drawn, one per pool activated.
            List<int> indexes = GetRandomUniqueList(count, 0, pools.Count);
            for (int i = 0; i < indexes.Count; i++)
            {
                pools[indexes[i]].SetActive(true);
            }

            for (int i = 0; i < pools.Count; i++)
            {
                if (pools[i].activeSelf != true)
                {
                    Destroy(pools[i]);
                }
            }
        }

        void LoadDefaultCheckPoints()
        {
            // Left and right draw their own counts, so the sides can differ; within a side each
            // index pair enables one police checkpoint and one plain checkpoint.
            var leftCount = UnityEngine.Random.Range(minCheckPoints, maxCheckPoints);
            List<int> leftIndexes = GetRandomUniqueList(leftCount * 2, 0, policeLeftCheckPoints.Count);
            for (int i = 0; i < leftIndexes.Count; i += 2)
            {
                policeLeftCheckPoints[leftIndexes[i]].SetActive(true);
                leftCheckPoints[leftIndexes[i + 1]].SetActive(true);
            }

            var rightCount = UnityEngine.Random.Range(minCheckPoints, maxCheckPoints);
            leftIndexes = GetRandomUniqueList(rightCount * 2, 0, policeLeftCheckPoints.Count);
            for (int i = 0; i < leftIndexes.Count; i += 2)
            {
                policeRightCheckPoints[leftIndexes[i]].SetActive(true);
                rightCheckPoints[leftIndexes[i + 1]].SetActive(true);
            }

            for (int i = 0; i < policeLeftCheckPoints.Count; i++)
            {
                if (policeLeftCheckPoints[i].activeSelf != true)
                {
                    Destroy(policeLeftCheckPoints[i]);
                }
            }
            for (int i = 0; i < leftCheckPoints.Count; i++)
            {
                if (leftCheckPoints[i].activeSelf != true)
                {
                    Destroy(leftCheckPoints[i]);
                }
            }
            for (int i = 0; i < policeRightCheckPoints.Count; i++)
            {
                if (policeRightCheckPoints[i].activeSelf != true)
                {
                    Destroy(policeRightCheckPoints[i]);
                }
            }
            for (int i = 0; i < rightCheckPoints.Count; i++)
            {
                if (rightCheckPoints[i].activeSelf != true)
                {
                    Destroy(rightCheckPoints[i]);
                }
            }
        }

        /// <summary>
        /// Draws from min up to but excluding max until length distinct values are collected,
        /// rejecting repeats, so it ends only when length is at most max - min; the result is in
        /// draw order, not sorted.
        /// </summary>
        List<int> GetRandomUniqueList(int length, int min, int max)
        {
            List<int> items = new List<int>();
            // Contains scans the list, so each draw costs up to length comparisons.
            while (items.Count != length)
            {
                var randItem = UnityEngine.Random.Range(min, max);
                if (items.Contains(randItem) == false)
                {
                    items.Add(randItem);
                }
            }

            return items;
        }
        #endregion
    }
}
