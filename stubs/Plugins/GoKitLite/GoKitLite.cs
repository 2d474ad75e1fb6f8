// Replacement for GoKit Lite (Prime31.GoKitLite): position tweens stepped each frame by a singleton MonoBehaviour, with completion handlers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31.GoKitLite
{
    public enum EaseType
    {
        Linear
    }

    public class GoKitLite : MonoBehaviour
    {
        public class Tween
        {
            internal Transform transform;
            internal Vector3 start;
            internal Vector3 target;
            internal float duration;
            internal float elapsed;
            internal EaseType easeType = EaseType.Linear;
            internal Action<Transform> completionHandler;

            public Tween setEaseType(EaseType easeType)
            {
                this.easeType = easeType;
                return this;
            }

            public Tween setCompletionHandler(Action<Transform> completionHandler)
            {
                this.completionHandler = completionHandler;
                return this;
            }
        }

        private static GoKitLite _instance;
        private readonly List<Tween> tweens = new List<Tween>();

        public static GoKitLite instance
        {
            get
            {
                if (_instance == null)
                {
                    GameObject go = new GameObject("GoKitLite");
                    DontDestroyOnLoad(go);
                    _instance = go.AddComponent<GoKitLite>();
                }
                return _instance;
            }
        }

        public Tween positionTo(Transform trans, float duration, Vector3 targetPosition)
        {
            Tween tween = new Tween { transform = trans, start = trans.position, target = targetPosition, duration = duration };
            tweens.Add(tween);
            return tween;
        }

        private void Update()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.transform == null)
                {
                    tweens.Remove(tween);
                    continue;
                }
                tween.elapsed = Math.Min(tween.elapsed + Time.deltaTime, tween.duration);
                // Linear is the only EaseType the scripts use: the eased fraction is the time fraction.
                float t = tween.duration > 0f ? tween.elapsed / tween.duration : 1f;
                tween.transform.position = tween.start + (tween.target - tween.start) * t;
                if (tween.elapsed >= tween.duration)
                {
                    tweens.Remove(tween);
                    tween.completionHandler?.Invoke(tween.transform);
                }
            }
        }
    }
}
