/*
 * Opens the web page for a named item or skill by handing a built address to the shell.
 */
using System;
using System.Diagnostics;
using System.Windows;

namespace WodlogWpfGui
{
    public static class WodHelper
    {
        public static void OpenItemPage(string name)
        {
            // An empty name also throws ArgumentNullException; the name is appended to the address
            // unescaped.
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            Process.Start("http://world-of-dungeons.de/item/" + name);
        }

        public static void OpenSkillPage(string name)
        {
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");
               
            Process.Start("http://world-of-dungeons.de/ency/Fertigkeit_-_" + name);
        }
    }
}
