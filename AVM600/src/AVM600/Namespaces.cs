// Namespaces that the files import but from which nothing is used in this part.
namespace AVM600.Commands { }
namespace AVM600.Parser.Equipment { }
namespace AVM600.Parser.Util { }
namespace AVM600.XMLTemplate { }
namespace AVM600.CardIdTransformRule { }
namespace ConstantsAndTypes { }
namespace CommandForWeb { }
