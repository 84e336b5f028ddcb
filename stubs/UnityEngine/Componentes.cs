// Plain stand-in for the Unity engine: UI, events, animator, audio mixer, camera, particles,
// GUILayout and Standard Assets' TiltShift. They hold state; nothing is drawn or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class Camera : Behaviour { }
    public class ParticleSystem : Component { public float duration = 1f; }

    public struct AnimatorStateInfo
    {
        public float length { get; set; }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, object> parametros = new Dictionary<string, object>();
        // A trigger is a bool parameter that stays set (there are no states here to consume it).
        public void SetTrigger(string name) => parametros[name] = true;
        public void ResetTrigger(string name) => parametros[name] = false;
        public void SetBool(string name, bool value) => parametros[name] = value;
        public void SetFloat(string name, float value) => parametros[name] = value;
        public void SetInteger(string name, int value) => parametros[name] = value;
        public bool GetBool(string name) => parametros.TryGetValue(name, out var v) && (bool)v;
        public float GetFloat(string name) => parametros.TryGetValue(name, out var v) ? (float)v : 0f;
        public int GetInteger(string name) => parametros.TryGetValue(name, out var v) ? (int)v : 0;
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public static class GUILayout
    {
        internal static readonly List<string> etiquetas = new List<string>();
        /// <summary>The labels of the current frame.</summary>
        public static IReadOnlyList<string> Labels => etiquetas;
        /// <summary>
        /// Empty here, unlike Unity's layout groups, which arrange the controls placed between
        /// them; Label only records its text, and RunFrame clears those labels at the start of each
        /// frame.
        /// </summary>
        public static void BeginHorizontal() { }
        public static void EndHorizontal() { }
        public static void Label(string text) => etiquetas.Add(text);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> oyentes = new List<UnityAction>();
        public void AddListener(UnityAction call) => oyentes.Add(call);
        public void RemoveListener(UnityAction call) => oyentes.Remove(call);
        public void RemoveAllListeners() => oyentes.Clear();
        public void Invoke() { foreach (var o in oyentes.ToArray()) o?.Invoke(); }
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Graphic : Behaviour { }
    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { public Sprite sprite; public float fillAmount = 1f; }
    public class Canvas : Behaviour { }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
        Image imagen;
        public Image image { get => imagen ?? GetComponent<Image>(); set => imagen = value; }
    }
    public class Button : Selectable { public UnityEvent onClick { get; } = new UnityEvent(); }
    public class Toggle : Selectable { public bool isOn; }
    public class InputField : Selectable
    {
        public Text textComponent;
        string texto = "";
        public string text { get => texto; set { texto = value ?? ""; if (textComponent != null) textComponent.text = texto; } }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> valores = new Dictionary<string, float>();
        /// <summary>
        /// Always returns true and stores any name, unlike Unity, which returns false for a
        /// parameter the mixer does not expose; GetFloat here is false only for a name that was
        /// never set.
        /// </summary>
        public bool SetFloat(string name, float value) { valores[name] = value; return true; }
        public bool GetFloat(string name, out float value) => valores.TryGetValue(name, out value);
    }
}

namespace UnityEngine.SceneManagement { internal static class Escenas { } }
namespace UnityEngine.Networking { internal static class Red { } }

namespace UnityStandardAssets.ImageEffects
{
    public class TiltShift : UnityEngine.Behaviour
    {
        public float blurArea = 1f;
        public float maxBlurSize = 5f;
    }
}
