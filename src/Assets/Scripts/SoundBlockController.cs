/*
 * Handles one pooled falling note block. The manager fetches the block, places it with
 * putSoundBlock and moves it each frame with setPosY. The block is then either played or sent back
 * to the manager's pool, and it is deactivated before it is added to the pool.
 */
using UnityEngine;

public class SoundBlockController : MonoBehaviour {

	public SoundBlockManager soundBlockManager;
	public AudioSource		 audioSource;

	SpriteRenderer	spriteRenderer;
	Transform 		transformComponent;

	public int 		tickIndex;
	public float	posX;
	AudioClip		audioClip;

	/// <summary>
	/// Must run before putSoundBlock or setPosY, because both use these cached components.
	/// </summary>
	public void init() {
		spriteRenderer = gameObject.GetComponent<SpriteRenderer> ();
		transformComponent = gameObject.GetComponent<Transform> ();
	}

	public void putSoundBlock(int pTickIndex, AudioClip pAudioClip, float pBlockWidth, float pBlockHeight,
		float pPosX, float pPosY) {
		this.tickIndex = pTickIndex;
		this.posX = pPosX;

		spriteRenderer.color = ColorManager.getNextPastelColor();
		spriteRenderer.size = new Vector2 (pBlockWidth, pBlockHeight);
		transformComponent.position = new Vector3 (pPosX, pPosY, 0f);
		this.audioClip = pAudioClip;
		gameObject.SetActive (true);
	}

	/// <summary>
	/// Keeps the x that was stored in putSoundBlock and changes only the height.
	/// </summary>
	public void setPosY(float pPosY) {
		transformComponent.position = new Vector3 (posX, pPosY, 0f);
	}

	public float getPosY() {
		return transformComponent.position.y;
	}

	public void returnToPool(float delay) {
		if (delay == 0f) {
			gameObject.SetActive (false);
			soundBlockManager.returnSoundBlockCtrlToPool (this);
		} else {
			TimerController.setTimeout (delay, false, delegate() {
				gameObject.SetActive (false);
				soundBlockManager.returnSoundBlockCtrlToPool (this);
			});
		}
	}

	public void playSound () {
		audioSource.PlayOneShot (audioClip);
		returnToPool (0.2f);

		// This runs after the 0.2 s return is scheduled, so the block shows translucent white
		// until it is deactivated.
		spriteRenderer.color = new Color32 (255, 255, 255, 119);	
	}
}
