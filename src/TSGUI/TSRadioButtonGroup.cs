using System;
using System.Collections.Generic;
using UnityEngine;

namespace TSGUI
{
    /// <summary>
    /// A set of options of which one is selected. Each option's button calls SetSelectedIndex with
    /// its index; the selected option's marker is shown and the others hidden. Selecting another
    /// option raises OnOptionSelected with its index.
    /// </summary>
    public class TSRadioButtonGroup : MonoBehaviour
    {
        [SerializeField]
        private List<GameObject> selectedMarkers = new List<GameObject>();

        public event Action<int> OnOptionSelected;

        public int SelectedIndex { get; private set; } = -1;

        public void SetSelectedIndex(int index)
        {
            for (int i = 0; i < selectedMarkers.Count; i++)
            {
                if (selectedMarkers[i] != null) selectedMarkers[i].SetActive(i == index);
            }
            if (index == SelectedIndex) return;

            SelectedIndex = index;
            OnOptionSelected?.Invoke(index);
        }
    }
}
