/*
 * Forwards this object's trigger enter, exit and stay events, with the other collider, to its
 * parent as OnChildTriggerEnter, OnChildTriggerExit and OnChildTriggerStay messages.
 */
using UnityEngine;

public class Trigger : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}

	private void OnTriggerEnter(Collider other)
	{
		base.gameObject.transform.parent.gameObject.SendMessage("OnChildTriggerEnter", other);
	}

	private void OnTriggerExit(Collider other)
	{
		base.gameObject.transform.parent.gameObject.SendMessage("OnChildTriggerExit", other);
	}

	private void OnTriggerStay(Collider other)
	{
		base.gameObject.transform.parent.gameObject.SendMessage("OnChildTriggerStay", other);
	}
}
