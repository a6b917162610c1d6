/*
 * Opens a reward chest once. A click plays the open animation, particles and sound, shows the
 * chest contents on the win screen and adds a drop chest for the current level. A coroutine then
 * shrinks the chest and hides its parent.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ButtonChest : MonoBehaviour {

	[SerializeField] private Animator animator;
	[SerializeField] private ParticleSystem ps;
	[SerializeField] private RectTransform rTrans;

	[HideInInspector] private bool isOpen = false;

	public void Click()
	{
		if (isOpen ||  !gameObject.activeSelf) return;
		isOpen = true;

		animator.SetTrigger("Open");
		ps.Play();
		StartCoroutine(ChestHiding());

		SoundManager.instance.PlaySound(SoundManager.instance.chestSound);

        WinUI winUI = FindObjectOfType<WinUI>();
        if (winUI) {
            winUI.ShowChestsContent();
        }
		PlayerManager.instance.AddChestToInventory(TypeChest.Drop, -1, PlayerManager.instance.CurrentLevelIndex);
	}

	private IEnumerator ChestHiding()
	{
		yield return new WaitForSeconds(2.0f);
		// The chest shrinks by 10% each frame; starting from scale 1 it takes 44 frames to fall
		// below 0.01.
		while (rTrans.localScale.x > 0.01f)
		{
			rTrans.localScale *= 0.9f;
			yield return null;
		}
		transform.parent.gameObject.SetActive(false);
	}
}
