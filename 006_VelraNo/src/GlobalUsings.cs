// The namespaces that the files of parts 002 to 007 use without a using directive.
global using System.ComponentModel.DataAnnotations;
