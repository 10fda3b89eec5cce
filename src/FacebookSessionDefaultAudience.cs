/*
 * Audience choices for a Facebook session. The values are set explicitly from 0 to 3, and NONE is
 * the enum's default of zero.
 */
using UnityEngine;

public enum FacebookSessionDefaultAudience
{
	/**
	 * This value specifies that no audience has been set.
	 */
	NONE = 0,
	
	/**
	 * This value specifies that the audience is the current user.
	 */
	ONLY_ME = 1,
	
	/**
	 * This value specifies that the audience is a subset of the user's friends.
	 */
	FRIENDS = 2,
	
	/**
	 * This value specifies that the audience is any user on facebook.
	 */
	EVERYONE = 3
}
