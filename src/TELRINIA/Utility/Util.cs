/*
 * Small helpers: a lowercase hex MD5 of UTF-8 text, a random key from a fixed alphabet, an empty
 * phone number, and a room join request sent on ConnectionManager.Connection, which must be set
 * first.
 */
using System.Security.Cryptography;
using System.Text;
using Sfs2X.Requests;
using UnityEngine;

namespace TELRINIA.Utility
{
    public class Util
    {
        /// <summary>
        /// The alphabet has 32 characters and leaves out I, O, 0 and 1; Random.Range with int
        /// bounds excludes the upper bound, so every index from 0 to 31 can be picked.
        /// </summary>
        const string KEY_CHARS = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";

        public static string CalculateMD5Hash(string input)
        {
            byte[] hash = MD5.HashData(Encoding.UTF8.GetBytes(input));
            StringBuilder sb = new StringBuilder();
            foreach (byte b in hash)
                sb.Append(b.ToString("x2"));
            return sb.ToString();
        }

        public static string GetUniqueKey(int length)
        {
            StringBuilder sb = new StringBuilder(length);
            for (int i = 0; i < length; i++)
                sb.Append(KEY_CHARS[Random.Range(0, KEY_CHARS.Length)]);
            return sb.ToString();
        }

        public static string getPhoneNumber()
        {
            // No SIM can be read here: no phone number.
            return string.Empty;
        }

        public static void JoinRoom(int roomId, string password)
        {
            Scripts.Network.ConnectionManager.Connection.Send(new JoinRoomRequest(roomId, password));
        }
    }
}
