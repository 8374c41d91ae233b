/*
 * Side menu entry holding a name, display text, icon name and the Type of its target page.
 */
using System;

namespace Welnonor.Models
{
    public class SideMenuItem
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string IconName { get; set; }
        public Type TargetPageType { get; set; }
    }
}
