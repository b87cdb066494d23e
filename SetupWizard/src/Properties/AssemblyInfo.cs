// The DataBase class is internal; the suite's tests reach it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
