/*
 * Action whose Execute always throws NotSupportedException, so running it loads nothing.
 */
using System;
using System.Windows.Forms;
 
using Profiler.Messages;

namespace Profiler.Loaders
{
    public class LoadProject : Actions.Action
    {
        public override void Execute()
        {
            throw new NotSupportedException();
        }
    }
}
