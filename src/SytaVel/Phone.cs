using System;
using UnityEngine;
using UnityEngine.UI;

namespace SytaVel
{
    /// <summary>
    /// The menu's phone: it holds a gift (a GiftCategories value and an amount or item) that its
    /// collect button hands out. Sits on an active object; the phone itself is PanelObj.
    /// </summary>
    public class Phone : MonoBehaviour
    {
        private static Phone s_instance;

        /// <summary>
        /// Raised with the gift's category (as an int) and its item.
        /// </summary>
        public static event Action<int, int> OnCollected;

        public GameObject PanelObj;
        public Button CollectButton;
        public GiftCategories GiftCategory;
        public int GiftItem;

        void Awake()
        {
            s_instance = this;
        }

        void OnDestroy()
        {
            if (s_instance == this)
            {
                s_instance = null;
            }
        }

        void Start()
        {
            CollectButton.onClick.AddListener(Collect);
        }

        public static void Activate()
        {
            s_instance.PanelObj.SetActive(true);
        }

        private void Collect()
        {
            if (OnCollected != null)
            {
                OnCollected((int)GiftCategory, GiftItem);
            }

            PanelObj.SetActive(false);
        }
    }
}
