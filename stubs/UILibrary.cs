// Stand-in for the sprite, text and panel UI library the scripts use (global namespace, as the scripts
// name it): components that keep what the scripts set and ask. No drawing.
using System.Linq;
using UnityEngine;

[RequireComponent(typeof(Renderer))]
public class SpriteRoot : MonoBehaviour
{
	public bool hidden;
	public virtual void Hide(bool tf) { hidden = tf; }
	public void Delete() { hidden = true; }
}

public class SpriteText : SpriteRoot
{
	public string Text = "";
	public Color color = Color.white;
	public float characterSize = 1;
}

public class PackedSprite : SpriteRoot
{
	public int curAnim = -1;
	public bool playing, paused;
	public float framerate = 16;
	public void PlayAnim(int index) { curAnim = index; playing = true; paused = false; }
	public void StopAnim() { playing = false; }
	public void PauseAnim() { paused = true; }
	public void UnpauseAnim() { paused = false; }
	public void SetFramerate(float fps) { framerate = fps; }
}

public class SuperSpriteAnim
{
	public int index;
	public PackedSprite CurrentSprite;
}

/// <summary>Animations drawn by the PackedSprite beside it.</summary>
[RequireComponent(typeof(PackedSprite))]
public class SuperSprite : MonoBehaviour
{
	public int defaultAnim;
	SuperSpriteAnim cur = new SuperSpriteAnim { index = -1 };
	PackedSprite Sprite => GetComponent<PackedSprite>();
	public void PlayAnim(int index) { cur.index = index; Sprite.PlayAnim(index); }
	public void DoAnim(int index) { if (cur.index != index || !Sprite.playing) PlayAnim(index); }
	public SuperSpriteAnim GetCurAnim() { cur.CurrentSprite = Sprite; return cur; }
	public void PauseAnim() { Sprite.PauseAnim(); }
	public void UnpauseAnim() { Sprite.UnpauseAnim(); }
	public void Hide(bool tf) { Sprite.Hide(tf); }
}

public class UIPanel : MonoBehaviour { }

/// <summary>Shows one of its panels at a time: shown means active.</summary>
public class UIPanelManager : MonoBehaviour
{
	public UIPanel CurrentPanel;
	public void BringIn(UIPanel panel)
	{
		if (CurrentPanel != null && CurrentPanel != panel) CurrentPanel.gameObject.SetActiveRecursively(false);
		CurrentPanel = panel;
		panel.gameObject.SetActiveRecursively(true);
	}
	public void Dismiss()
	{
		if (CurrentPanel != null) CurrentPanel.gameObject.SetActiveRecursively(false);
		CurrentPanel = null;
	}
	UIPanel[] Panels => GetComponentsInChildren<UIPanel>(true);
	public void MoveForward() { Move(1); }
	public void MoveBack() { Move(-1); }
	void Move(int step)
	{
		int i = System.Array.IndexOf(Panels, CurrentPanel) + step;
		if (i >= 0 && i < Panels.Length) BringIn(Panels[i]);
	}
}

public class UITextField : SpriteRoot
{
	public string Text = "";
}

public class UIStateToggleBtn : SpriteRoot
{
	public int StateNum;
	public int stateCount = 2;
	public void SetToggleState(int s) { StateNum = s; }
	/// <summary>What a tap does before the button's message is sent.</summary>
	public void ToggleState() { StateNum = (StateNum + 1) % stateCount; }
}

public class UISlider : SpriteRoot
{
	public float Value;
}
