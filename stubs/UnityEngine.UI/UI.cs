// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems): the
// components the game and its scene use, with the behaviour the game relies on: a Slider keeps its
// value within minValue..maxValue; a Toggle raises onValueChanged when isOn changes, and in a
// ToggleGroup turning one on turns the others off; a GridLayoutGroup lays its active children out
// when enabled. Nothing is drawn; the start reads what is on screen from these components.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        UnityAction listeners;

        public void AddListener(UnityAction call)
        {
            listeners += call;
        }

        public void Invoke()
        {
            if (listeners != null)
                listeners();
        }
    }

    public class UnityEvent<T0>
    {
        UnityAction<T0> listeners;

        public void AddListener(UnityAction<T0> call)
        {
            listeners += call;
        }

        public void Invoke(T0 arg0)
        {
            if (listeners != null)
                listeners(arg0);
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        public int pixelDragThreshold = 10;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform { get { return transform as RectTransform; } }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        Sprite overriding;

        /// <summary>What is shown: the override, else the sprite.</summary>
        public Sprite overrideSprite
        {
            get { return overriding ?? sprite; }
            set { overriding = value; }
        }

        public void SetNativeSize()
        {
            if (overrideSprite != null)
                rectTransform.sizeDelta = new Vector2(overrideSprite.rect.width, overrideSprite.rect.height);
        }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        ToggleGroup toggleGroup;
        bool on;

        public ToggleGroup group
        {
            get { return toggleGroup; }
            set
            {
                if (toggleGroup != null)
                    toggleGroup.toggles.Remove(this);
                toggleGroup = value;
                if (value != null)
                    value.toggles.Add(this);
            }
        }

        public bool isOn
        {
            get { return on; }
            set
            {
                if (on == value)
                    return;
                on = value;
                if (value && group != null)
                {
                    foreach (Toggle other in group.toggles.Where(t => t != this).ToArray())
                        other.isOn = false;
                }
                onValueChanged.Invoke(value);
            }
        }
    }

    public class ToggleGroup : MonoBehaviour
    {
        public bool allowSwitchOff;
        internal readonly List<Toggle> toggles = new List<Toggle>();
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        float current;

        /// <summary>Kept within minValue..maxValue.</summary>
        public float value
        {
            get { return Mathf.Clamp(current, minValue, maxValue); }
            set { current = Mathf.Clamp(value, minValue, maxValue); }
        }
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public Vector2 cellSize = new Vector2(100f, 100f);
        public int constraintCount = 1;

        /// <summary>Rows of constraintCount cells, left to right and downwards.</summary>
        void OnEnable()
        {
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf)
                    continue;
                child.localPosition = new Vector3(i % constraintCount * cellSize.x, -(i / constraintCount) * cellSize.y, 0f);
                i++;
            }
        }
    }
}
