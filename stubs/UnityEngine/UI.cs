// Stand-in for the Unity engine: the controls of UnityEngine.UI, with the events that a scene wires to them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        private Action itsCalls;

        public void AddListener(Action call)
        {
            itsCalls += call;
        }

        public void Invoke()
        {
            itsCalls?.Invoke();
        }
    }

    public class UnityEvent<T0>
    {
        private Action<T0> itsCalls;

        public void AddListener(Action<T0> call)
        {
            itsCalls += call;
        }

        public void Invoke(T0 arg0)
        {
            itsCalls?.Invoke(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        /// <summary>
        /// Nothing in this stub raises onClick, and interactable blocks nothing; in Unity a pointer
        /// click on an interactable button invokes it.
        /// </summary>
        public UnityEvent onClick = new UnityEvent();
    }

    public class Toggle : Selectable
    {
        private bool itsIsOn;

        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();

        public bool isOn
        {
            get => itsIsOn;
            set
            {
                if (value != itsIsOn)
                {
                    itsIsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public void SetIsOnWithoutNotify(bool value)
        {
            itsIsOn = value;
        }
    }

    public class Slider : Selectable
    {
        private float itsValue;

        public float minValue;
        public float maxValue = 1;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        public float value
        {
            get => itsValue;
            set
            {
                float thePrevious = itsValue;
                SetValueWithoutNotify(value);
                if (itsValue != thePrevious)
                {
                    onValueChanged.Invoke(itsValue);
                }
            }
        }

        public void SetValueWithoutNotify(float input)
        {
            // The value is only clamped; Unity also rounds it when the slider's wholeNumbers is
            // set, and this stub has no such field.
            itsValue = Mathf.Clamp(input, minValue, maxValue);
        }
    }

    public class Dropdown : Selectable
    {
        public class OptionData
        {
            public string text;

            public OptionData(string text)
            {
                this.text = text;
            }
        }

        private int itsValue;

        public List<OptionData> options = new List<OptionData>();
        public UnityEvent<int> onValueChanged = new UnityEvent<int>();

        public int value
        {
            get => itsValue;
            set
            {
                int thePrevious = itsValue;
                SetValueWithoutNotify(value);
                if (itsValue != thePrevious)
                {
                    onValueChanged.Invoke(itsValue);
                }
            }
        }

        public void SetValueWithoutNotify(int input)
        {
            itsValue = Mathf.Clamp(input, 0, options.Count - 1);
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> options)
        {
            this.options.AddRange(options.Select(theText => new OptionData(theText)));
        }
    }

    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Image : MonoBehaviour
    {
    }
}
