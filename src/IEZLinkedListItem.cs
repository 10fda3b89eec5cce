/*
 * Lets a type point to its neighbours in a doubly linked list.
 */
using UnityEngine;

public interface IEZLinkedListItem<T>
{
	T prev {get;set;}
	T next {get;set;}
}
