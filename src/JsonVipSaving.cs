/*
 * Serializable data class with a single field: a user id stored as a string.
 */
using System;
using UnityEngine;

[Serializable]
public class JsonVipSaving
{
    public String userId;
}
