namespace Isybau2015.ReferenceTables.U {
    // Code lists of the condition data; the program asks only U103 by code.
    public class U100 : ReferenceTable<U100> { }
    /// <summary> Anlagentyp of an inspected object: 1 and 2 pipes, 3 a shaft (as 014 and 019 read and write it). </summary>
    public class U103 : ReferenceTable<U103> { public U103() { Add("1", "Haltung"); Add("2", "Leitung"); Add("3", "Schacht"); } }
    public class U104 : ReferenceTable<U104> { }
    public class U105 : ReferenceTable<U105> { }
    public class U106 : ReferenceTable<U106> { }
    public class U107 : ReferenceTable<U107> { }
    public class U108 : ReferenceTable<U108> { }
    public class U109 : ReferenceTable<U109> { }
    public class U110 : ReferenceTable<U110> { }
    public class U111 : ReferenceTable<U111> { }
    public class U112 : ReferenceTable<U112> { }
    public class U114 : ReferenceTable<U114> { }
    public class U115 : ReferenceTable<U115> { }
    public class U116 : ReferenceTable<U116> { }
    public class U124 : ReferenceTable<U124> { }
    public class U125 : ReferenceTable<U125> { }
    public class U126 : ReferenceTable<U126> { }
    public class U127 : ReferenceTable<U127> { }
    public class U128 : ReferenceTable<U128> { }
    public class U129 : ReferenceTable<U129> { }
    public class U130 : ReferenceTable<U130> { }
    public class U134 : ReferenceTable<U134> { }
}

namespace Isybau2015.ReferenceTables.V {
    /// <summary> GeoObjektart: 1 for a shaft's point, 4 and 5 for the line of a pipe and of a connection line. </summary>
    public class V101 : ReferenceTable<V101> { public V101() { Add("1", "Punkt"); Add("4", "Linie Haltung"); Add("5", "Linie Leitung"); } }
    public class V102 : ReferenceTable<V102> { }
    public class V103 : ReferenceTable<V103> { }
    public class V104 : ReferenceTable<V104> { }
}

namespace Isybau2015.ReferenceTables.S {
    /// <summary> Bauwerksteil; A, E, G and Z are the parts of a pipe. </summary>
    public class S103 : ReferenceTable<S103> { public S103() { Add("A", "A"); Add("E", "E"); Add("G", "G"); Add("Z", "Z"); } }
}
