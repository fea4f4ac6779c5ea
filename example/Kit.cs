// Helpers that make the scenes' objects as Unity's scene files hold them: plain objects, texts,
// images, buttons, pointer-event entries, slots and portraits. Art is blank placeholder sprites.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Kit
{
    /// <summary>The eight attributes in CharacterStats order, used to name stat texts.</summary>
    public static readonly string[] Attributes = Enum.GetNames(typeof(CharacterStats.AttributesEnum));

    public static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var go = new GameObject(name);
        if (parent != null) go.transform.SetParent(parent.transform, false);
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, GameObject parent, bool active = true) where T : Component =>
        Obj(name, parent, active).AddComponent<T>();

    public static Sprite Art(string name) => new Sprite(name);

    public static Text Label(string name, GameObject parent, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>Eight texts named prefix + attribute, in attribute order; parentOf picks each one's parent.</summary>
    public static List<Text> AttributeLabels(string prefix, GameObject parent, Func<int, GameObject> parentOf = null) =>
        Attributes.Select((a, i) => Label(prefix + a, parentOf?.Invoke(i) ?? parent)).ToList();

    public static Image Img(string name, GameObject parent, string sprite = null, bool enabled = true, bool active = true)
    {
        Image i = Add<Image>(name, parent, active);
        if (sprite != null) i.sprite = Art(sprite);
        i.enabled = enabled;
        return i;
    }

    /// <summary>A button with its image and, when labelName is given, a label as child 0.</summary>
    public static Button Btn(string name, GameObject parent, UnityAction click, out Text label, string labelName)
    {
        Image img = Img(name, parent, name);
        Button b = img.gameObject.AddComponent<Button>();
        b.targetGraphic = img;
        if (click != null) b.onClick.AddListener(click);
        label = labelName == null ? null : Label(labelName, img.gameObject);
        return b;
    }

    public static Button Btn(string name, GameObject parent, UnityAction click, string labelName = null) =>
        Btn(name, parent, click, out _, labelName);

    /// <summary>
    /// Adds an EventTrigger entry that calls the action, through an EventRelay, so that the copy of a
    /// prefab calls its own copied target as the inspector's persistent calls do.
    /// </summary>
    public static void On(GameObject go, EventTriggerType type, UnityAction action)
    {
        EventTrigger trigger = go.GetComponent<EventTrigger>() ?? go.AddComponent<EventTrigger>();
        EventRelay relay = go.AddComponent<EventRelay>();
        relay.call.AddListener(action);
        var entry = new EventTrigger.Entry { eventID = type };
        entry.callback.AddListener(relay.Fire);
        trigger.triggers.Add(entry);
    }

    public static T Ghost<T>(T graphic) where T : Component
    {
        graphic.gameObject.AddComponent<GhostElement>();
        return graphic;
    }

    /// <summary>An item slot: its background image, and the special, item and selected images as children.</summary>
    public static Slot NewSlot(GameObject go, Slot.SlotType type, Item.ItemType allowed, int index)
    {
        Image background = go.AddComponent<Image>();
        Slot s = go.AddComponent<Slot>();
        s.type = type;
        s.allowedItemType = allowed;
        s.slotIndex = s.referenceIndex = index;
        bool equipment = type == Slot.SlotType.Equipment || type == Slot.SlotType.PlayerEquipment;
        s.specialImgObj = Img("Special", go, allowed + "Mark", equipment);
        s.itemImgObj = Img("Item", go, null, false);
        s.selectedImgObj = Img("Selected", go, "Selected", false);
        background.sprite = s.noItemImg = Art("EmptySlot");
        s.weaponSlotImg = Art("WeaponSlot");
        s.clothesSlotImg = Art("ClothesSlot");
        s.extraSlotImg = Art("ExtraSlot");
        s.consumableSlotImg = Art("ConsumableSlot");
        return s;
    }

    /// <summary>A slot of the shop phase: pointer and drag events call Slot's own methods.</summary>
    public static Slot ShopPhaseSlot(GameObject go, Slot.SlotType type, Item.ItemType allowed, int index)
    {
        Slot s = NewSlot(go, type, allowed, index);
        On(go, EventTriggerType.PointerEnter, s.PointerEnter);
        On(go, EventTriggerType.PointerExit, s.PointerExit);
        On(go, EventTriggerType.PointerDown, s.PointerDown);
        On(go, EventTriggerType.BeginDrag, s.Drag);
        On(go, EventTriggerType.EndDrag, s.EndDrag);
        return s;
    }

    /// <summary>
    /// A portrait: its own image is the character's, a "Selected" child image marks it; a battle
    /// portrait also has its health, target, action bar and one image per altered state.
    /// </summary>
    public static Portrait NewPortrait(GameObject go, bool battle)
    {
        Image img = go.AddComponent<Image>();
        Portrait p = go.AddComponent<Portrait>();
        Button b = go.AddComponent<Button>();
        b.targetGraphic = img;
        b.onClick.AddListener(p.ClickOnIt);
        p.characterId = -1;
        p.characterImg = img;
        p.selectedImg = Img("Selected", go, "Selected", false);
        if (battle)
        {
            p.healthImgTransform = Img("Damage", go, "Damage").transform;
            p.targetPortraitImg = Img("Target", go, null, false);
            p.timeBarImg = Img("TimeBar", go, "TimeBar");
            GameObject states = Obj("States", go);
            foreach (string state in Enum.GetNames(typeof(AlteredStates.StatesEnum)))
                p.statesImgObj.Add(Img(state, states, state, true, false).gameObject);
        }
        return p;
    }
}

/// <summary>
/// Stands for an EventTrigger's persistent call to a method without parameters, as Unity's inspector
/// wires one: Instantiate points the copy's call at the copied target.
/// </summary>
public class EventRelay : MonoBehaviour
{
    public UnityEvent call;

    public void Fire(BaseEventData data) => call.Invoke();
}

/// <summary>Runs an action in its Awake, at its place in the scene's wake order (after the objects before it).</summary>
public class OnAwake : MonoBehaviour
{
    public Action action;

    void Awake() => action?.Invoke();
}
