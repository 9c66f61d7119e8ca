/*
 * A left/right selector over a string array that shows the current option in a Text element and
 * disables each arrow at its end of the list. Setting CurrentOptionIndex, directly or through the
 * arrows, checks the index, redraws and raises OnOptionChanged, while SetOptionWithoutEvent sets
 * it by index or by text without the event. SetOptions replaces the list and redraws but keeps the
 * current index, so that index must still fit the new list.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRio.Interface.UI
{
    public class TextOptionsUI : MonoBehaviour
    {
        [SerializeField] private Button LeftButton;
        [SerializeField] private Button RightButton;
        [SerializeField] private Text TextElement;
        [SerializeField] private string[] Options;
        private int _CurrentOptionIndex = 0;

        public event Action<int, string> OnOptionChanged;

        public int CurrentOptionIndex
        {
            get => _CurrentOptionIndex;
            set
            {
                // For 3 options the valid indices are 0 to 2; the message names the length, 3, as
                // an exclusive upper bound.
                if (value < 0 || value >= Options.Length)
                {
                    throw new ArgumentException("Invalid option index, must be between 0 and " + Options.Length);
                }

                _CurrentOptionIndex = value;
                RenderOption();
                OnOptionChanged?.Invoke(_CurrentOptionIndex, Options[_CurrentOptionIndex]);
            }
        }

        public string TextOption
        {
            get { return Options[_CurrentOptionIndex]; }
        }

        private void Start()
        {
            LeftButton.onClick.AddListener(() => { ButtonClick(-1); });
            RightButton.onClick.AddListener(() => { ButtonClick(1); });
        }
        
        public void SetOptions(string[] options)
        {
            Options = options;
            RenderOption();
        }

        private void ButtonClick(int direction)
        {
            // Clamps instead of wrapping: Left at index 0 stays at 0, and the setter still redraws
            // and raises OnOptionChanged.
            int newIndex = _CurrentOptionIndex + direction;
            if (newIndex < 0)
            {
                newIndex = 0;
            }

            if (newIndex >= Options.Length)
            {
                newIndex = Options.Length - 1;
            }

            CurrentOptionIndex = newIndex;
        }

        private void RenderOption()
        {
            // Left is enabled only above index 0, and Right only below the last index.
            LeftButton.interactable = _CurrentOptionIndex > 0;
            RightButton.interactable = _CurrentOptionIndex < Options.Length - 1;
            TextElement.text = Options[_CurrentOptionIndex];
        }

        private void VerifyOptionIndex(int index)
        {
            if (index < 0 || index >= Options.Length)
            {
                throw new ArgumentException("Invalid option index, must be between 0 and " + Options.Length);
            }
        }

        public void SetOptionWithoutEvent(string option)
        {
            // Exact, case-sensitive match; with duplicate options the first one is chosen.
            int index = Array.IndexOf(Options, option);
            if (index == -1)
            {
                throw new ArgumentException("Option not found in options list: " + option);
            }

            SetOptionWithoutEvent(index);
        }

        public void SetOptionWithoutEvent(int index)
        {
            VerifyOptionIndex(index);
            _CurrentOptionIndex = index;
            RenderOption();
        }
    }
}
