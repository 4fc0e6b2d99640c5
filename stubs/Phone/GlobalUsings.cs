// Stand-in for the phone: the MAUI namespaces its screen code reads.
global using Microsoft.Maui.Controls;
