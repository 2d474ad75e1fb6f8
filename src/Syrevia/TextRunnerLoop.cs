/*
 * Plays the shared StaticData.BroadCastListItem queue as a ticker. The head message slides in from
 * the viewport's right edge; once it has fully left, it is removed and, if its lifecycle asks for
 * it, appended again.
 */
using System.Collections.Generic;
using TELRINIA.Utility;
using UnityEngine;
using UnityEngine.UI;

namespace Syrevia
{
    public class TextRunnerLoop : MonoBehaviour
    {
        public static TextRunnerLoop Instance { get; private set; }

        public Text txtContent;
        public RectTransform viewPort;
        public float speed = 100f;

        private BroadCastItem current;

        void Awake()
        {
            Instance = this;
        }

        public void AddBroadCast(string message, LifeCycle lifeCycle, BroadcastType type, BroadcastPriority priority, string eventId = "", int repeat = 0)
        {
            List<BroadCastItem> items = StaticData.BroadCastListItem;
            // The new item goes before the first lower-priority item other than the one on screen,
            // so equal priorities keep arrival order; for example, adding Normal C to [current,
            // Normal A, Low B] gives [current, A, C, B].
            int index = items.FindIndex(item => item != current && item.priority < priority);
            items.Insert(index < 0 ? items.Count : index, new BroadCastItem(message, lifeCycle, type, priority, eventId, repeat));
        }

        void Update()
        {
            List<BroadCastItem> items = StaticData.BroadCastListItem;
            if (current == null)
            {
                if (items.Count == 0)
                    return;
                current = items[0];
                txtContent.text = current.message;
                txtContent.rectTransform.anchoredPosition = new Vector2(viewPort.rect.width, 0);
            }
            Vector2 pos = txtContent.rectTransform.anchoredPosition;
            pos.x -= speed * Time.deltaTime;
            txtContent.rectTransform.anchoredPosition = pos;
            if (pos.x > -txtContent.preferredWidth)
                return;
            items.Remove(current);
            // && binds tighter than ||: Forever always comes back and Once never does; Loop with
            // repeat 0 always comes back, and Loop with repeat 3 plays three times before the
            // count reaches 0.
            bool again = current.lifeCycle == LifeCycle.Forever || current.lifeCycle == LifeCycle.Loop && (current.repeat == 0 || --current.repeat > 0);
            if (again)
                items.Add(current);
            current = null;
            txtContent.text = string.Empty;
        }
    }
}
