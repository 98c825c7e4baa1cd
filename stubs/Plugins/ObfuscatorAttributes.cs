// Stand-in for Unity 4's NotConverted and NotRenamed attributes, which told the build pipeline to leave
// a type or member unconverted and its name unmangled. They change nothing here.
using System;

public class NotConvertedAttribute : Attribute {
}

public class NotRenamedAttribute : Attribute {
}
