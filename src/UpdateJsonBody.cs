/*
 * Serializable fields userId, phone, sex as an int, dob and email.
 */
using System;

[Serializable]
public class UpdateJsonBody
{
    public string userId;
    public string phone;
    public int sex;
    public string dob;
    public string email;
}
