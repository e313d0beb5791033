/*
 * Keeps reusable effect objects under this singleton, so effects are shown by activating existing
 * copies instead of instantiating each time. Awake makes inactive copies of each prefab and hooks
 * the firework handlers to GameManager. Each Get method hands out the first copy that is inactive
 * in the hierarchy, instantiating another when all are busy. Callers must activate what they get,
 * since an object left inactive is handed out again by the next call. Fireworks have no getter:
 * ScatterFireworks activates every idle one at a random height and deactivates them all when the
 * event ends or a game starts.
 */
using System.Collections.Generic;
using UnityEngine;
using SYVOLIX.Player;

namespace SYVOLIX.Interaction
{
    public class EffectsPool : Singleton<EffectsPool>
    {
        [SerializeField]
        private GameObject beamEffect;
        [SerializeField]
        private GameObject colHit;
        [SerializeField]
        private GameObject colPop;
        [SerializeField]
        private GameObject colBar;
        [SerializeField]
        private GameObject touchRipple;
        [SerializeField]
        private GameObject firework;

        /// <summary>
        /// Starting count for touch ripples and fireworks; fireworks never grow, so it is also how
        /// many can be shown at once.
        /// </summary>
        [SerializeField]
        private int StandardPoolingAmount = 5;
        /// <summary>
        /// Private and only set here, so the Get methods always add a copy instead of returning
        /// null.
        /// </summary>
        private bool willGrow = true;
        private List<GameObject> beamPool = new List<GameObject>();
        private List<GameObject> hitPool = new List<GameObject>();
        private List<GameObject> colPopPool = new List<GameObject>();
        private List<GameObject> colBarPool = new List<GameObject>();
        private List<GameObject> touchRipplePool = new List<GameObject>();
        private List<GameObject> fireworkPool = new List<GameObject>();
        /// <summary>
        /// Height multipliers: the chosen one is scaled by Random.value, so a firework lands
        /// between 0 and that height, giving y from -3 to 3.
        /// </summary>
        private float[] fireworkYPosRange = { 3f, 1.5f, 0, -1.5f, -3f };

        protected override void Awake()
        {
            base.Awake();
            GameManager.ScatterFireworks += ScatterFireworks;
            GameManager.InitGame += InitFireworks;
            InstantiateObjects();
        }

        private void InitFireworks()
        {
            ScatterFireworks(false, null);
        }

        private void InstantiateObjects()
        {
            // Three starting copies of each collision effect; each is parented here and
            // deactivated so it counts as free.
            for(var i = 0; i < 3; i++)
            {
                GameObject obj = Instantiate(beamEffect, transform);
                obj.SetActive(false);
                beamPool.Add(obj);
            }
            for (var i = 0; i < 3; i++)
            {
                GameObject obj = Instantiate(colHit, transform);
                obj.SetActive(false);
                hitPool.Add(obj);

            }
            for (var i = 0; i < 3; i++)
            {
                GameObject obj = Instantiate(colPop, transform);
                obj.SetActive(false);
                colPopPool.Add(obj);
            }
            for (var i = 0; i < 3; i++)
            {
                GameObject obj = Instantiate(colBar, transform);
                obj.SetActive(false);
                colBarPool.Add(obj);
            }
            for (var i = 0; i < StandardPoolingAmount; i++)
            {
                GameObject obj = Instantiate(touchRipple, transform);
                obj.SetActive(false);
                touchRipplePool.Add(obj);
            }
            for (var i = 0; i < StandardPoolingAmount; i++)
            {
                GameObject obj = Instantiate(firework, transform);
                obj.SetActive(false);
                fireworkPool.Add(obj);
            }
        }

        public GameObject GetBeamEffect()
        {
            for(var i = 0; i < beamPool.Count; i++)
            {
                if(!beamPool[i].activeInHierarchy)
                {
                    return beamPool[i];
                }
            }
            if(willGrow)
            {
                // A copy made here is not deactivated, so it keeps whatever active state the
                // prefab was saved with.
                GameObject obj = Instantiate(beamEffect, transform);
                beamPool.Add(obj);
                return obj;
            }
            return null;
        }
        public GameObject GetColHit()
        {
            for (var i = 0; i < hitPool.Count; i++)
            {
                if (!hitPool[i].activeInHierarchy)
                {
                    return hitPool[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(colHit, transform);
                hitPool.Add(obj);
                return obj;
            }
            return null;
        }
        public GameObject GetColPop()
        {
            for (var i = 0; i < colPopPool.Count; i++)
            {
                if (!colPopPool[i].activeInHierarchy)
                {
                    return colPopPool[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(colPop, transform);
                colPopPool.Add(obj);
                return obj;
            }
            return null;
        }
        public GameObject GetColBar()
        {
            for (var i = 0; i < colBarPool.Count; i++)
            {
                if (!colBarPool[i].activeInHierarchy)
                {
                    return colBarPool[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(colBar, transform);
                colBarPool.Add(obj);
                return obj;
            }
            return null;
        }

        public GameObject GetTouchRipple()
        {
            for (var i = 0; i < touchRipplePool.Count; i++)
            {
                if (!touchRipplePool[i].activeInHierarchy)
                {
                    return touchRipplePool[i];
                }
            }
            if (willGrow)
            {
                GameObject obj = Instantiate(touchRipple, transform);
                touchRipplePool.Add(obj);
                return obj;
            }
            return null;
        }

        private void ScatterFireworks(bool value, string eventName)
        {
            if (value)
            {
                for (var i = 0; i < fireworkPool.Count; i++)
                {
                    // A fresh height is drawn for every slot, busy or not; for example picking 1.5
                    // with Random.value 0.4 gives y 0.6, while picking 0 always gives y 0.
                    var ran = (Random.value * fireworkYPosRange[Mathf.FloorToInt(Picker.GetRandomItem(fireworkYPosRange.Length))]);
                    // Fireworks already playing are left where they are.
                    if (!fireworkPool[i].activeInHierarchy)
                    {
                        fireworkPool[i].transform.position = new Vector3(0, ran);
                        fireworkPool[i].SetActive(true);
                    }
                }
            }
            else
            {
                // Any false call, including InitFireworks on InitGame, hides every active firework
                // at once.
                for (var i = 0; i < fireworkPool.Count; i++)
                {
                    if (fireworkPool[i].activeInHierarchy)
                    {
                        fireworkPool[i].SetActive(false);
                    }
                }
            }
        }
    }
}
