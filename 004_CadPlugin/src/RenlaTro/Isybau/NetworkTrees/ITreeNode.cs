using System;
using System.Collections.Generic;
using Isybau2015.Identifikations.Datenkollektives.Stammdatenkollektivs.AbwassertechnischeAnlagens.Objektarts;

namespace CadPlugin.RenlaTro.Isybau.NetworkTrees
{
    /// <summary>
    /// A node of the ISYBAU network tree: shaft (Knoten) and pipe (Kante) nodes link to each other
    /// through ITreeNode&lt;IObjektChild&gt; (covariant, as TreeNode&lt;T&gt; is stored under both).
    /// </summary>
    public interface ITreeNode<out T> : IDisposable
    {
        ITreeNode<IObjektChild> Parent { get; }
        List<ITreeNode<IObjektChild>> Children { get; }
        T Item { get; }
    }
}
