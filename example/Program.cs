/*
 * Registers every scene, loads Loading, then calls Host.Run(3600) in an endless loop, so Main
 * never returns.
 */
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Scenes.Register();
            Host.LoadScene("Loading");
            while (true)
            {
                Host.Run(3600);
            }
        }
    }
}
