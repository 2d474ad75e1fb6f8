/*
 * Serializable holder for a password change: a user id, the old password and the new password.
 */
using System;

[Serializable]
public class ChanePassJsonBody
{
    public string userId;
    public string oldPwd;
    public string newPwd;
}
