// The tests of the WPF parts (tests/Parts.Tests) read the origin entries the dialogs add.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Parts.Tests")]
