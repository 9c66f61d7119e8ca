/*
 * A reusable dialog showing a message with Yes/No or OK buttons, optionally with a countdown that
 * answers No at zero. Callers use the three-argument Activate, which stops mouse event capture,
 * stores the type, message and seconds, then calls the parameterless Activate. Every answer goes
 * through dispatchPressed, which cancels the countdown and, one frame later, restores capture,
 * hides the box and raises MessageBoxButtonPressed. Activate clears all subscribers, so a listener
 * must be attached after calling it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static SelbeRio.Interface.UI.MessageBox;

namespace SelbeRio.Interface.UI
{
    public class MessageBox : InterfaceCanvasElement
    {
        /// <summary>
        /// Replaced by the remaining seconds in YES_NO_TIMEOUT boxes; "Closing in %T%" with 10
        /// seconds shows "Closing in 10".
        /// </summary>
        public const string TIMER_MARKER = "%T%";

        public enum MessageBoxType
        {
            YES_NO_TIMEOUT, YES_NO, OK
        }

        public enum MessageBoxButton
        {
            YES, NO, OK
        }

        public delegate void MessageBoxButtonDeleage(MessageBoxButton pressed);

        public event MessageBoxButtonDeleage MessageBoxButtonPressed;

        public Button yesButton;
        public Button noButton;
        public Button okButton;
        public Text textField;

        [ReadOnly]
        public MessageBoxType currentType;
        [ReadOnly]
        public string currentMessage;
        [ReadOnly]
        public int currentTime;

        private bool initDone;

        /// <summary>
        /// The guard keeps the button listeners from being added again each time Activate runs.
        /// </summary>
        private void Init()
        {
            if (initDone)
                return;

            initDone = true;
            yesButton.onClick.AddListener(() =>
            {
                dispatchPressed(MessageBoxButton.YES);
            });

            noButton.onClick.AddListener(() =>
            {
                dispatchPressed(MessageBoxButton.NO);
            });

            okButton.onClick.AddListener(() =>
            {
                dispatchPressed(MessageBoxButton.OK);
            });
        }

        public override void Activate()
        {
            Init();

            // Drops listeners from an earlier use of the box so earlier callers are not notified
            // of this answer.
            MessageBoxButtonPressed = null;
            gameObject.SetActive(true);

            if (currentType == MessageBoxType.YES_NO || currentType == MessageBoxType.YES_NO_TIMEOUT)
            {
                yesButton.gameObject.SetActive(true);
                noButton.gameObject.SetActive(true);
                okButton.gameObject.SetActive(false);
            }
            else
            {
                yesButton.gameObject.SetActive(false);
                noButton.gameObject.SetActive(false);
                okButton.gameObject.SetActive(true);
            }

            textField.text = currentMessage;

            if (currentType == MessageBoxType.YES_NO_TIMEOUT)
            {
                textField.text = currentMessage.Replace(TIMER_MARKER, currentTime.ToString());
                // After a one-second delay, decreaseTime runs once every second until CancelInvoke
                // stops it.
                InvokeRepeating("decreaseTime", 1, 1);
            }
        }

        /// <summary>
        /// With 3 seconds the text shows 3, then 2, 1 and 0 on the following seconds, and the tick
        /// that reaches 0 answers NO.
        /// </summary>
        void decreaseTime()
        {
            currentTime--;
            textField.text = currentMessage.Replace(TIMER_MARKER, currentTime.ToString());
            if (currentTime == 0)
            {
                dispatchPressed(MessageBoxButton.NO);
            }
        }

        private void dispatchPressed(MessageBoxButton button)
        {
            StartCoroutine(delayedDispatchPressed(button));
            // Stops the countdown so that after a button press it cannot also send a NO.
            CancelInvoke();
        }

        private IEnumerator delayedDispatchPressed(MessageBoxButton button)
        {
            yield return 0;
            // Mouse capture is restored and the box hidden before the listener runs, so a listener
            // may show another message in this box.
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = true;
            gameObject.SetActive(false);
            if (MessageBoxButtonPressed != null)
            {
                MessageBoxButtonPressed(button);
            }
        }

        public void Activate(MessageBoxType type, string message, int seconds = 0)
        {
            SelbeRio.Events.MouseEventProccessor.Instance.captureEvents = false;
            currentType = type;
            currentMessage = message;
            currentTime = seconds;
            Activate();
        }

        /// <summary>
        /// A message box is closed only through its buttons, so this just logs.
        /// </summary>
        public override void closeMe()
        {
            Debug.LogWarning("Messagebox cannot be force closed!");
        }
    }
}
