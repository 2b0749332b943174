/*
 * Tree node holding one network object, a parent link and a list of children. Parent and children
 * are typed as IObjektChild so that shaft and pipe nodes can alternate in one tree. Dispose drops
 * both links but keeps Item.
 */
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;
using System;
using System.Collections.Generic;

namespace CadPlugin.RenlaTro.Isybau.NetworkTrees
{
    public class TreeNode<T> : ITreeNode<T>, IDisposable where T:IObjektChild
    {
        public ITreeNode<IObjektChild> Parent
        {
            get; private set;
        }

        public List<ITreeNode<IObjektChild>> Children { get; } = new List<ITreeNode<IObjektChild>>();

        public T Item { get; }

        public TreeNode(ITreeNode<IObjektChild> parent, T item) 
        {
            Parent = parent;
            Item = item;
        }

        public void Dispose()
        {
            Parent = null;
            Children.Clear();
        }
    }
}
