/*
 * Three data categories: System, Pharma and Catalogue, numbered 0 to 2.
 */
namespace Beans.Enums
{
    public enum DataType { 
        System,
        Pharma,
        Catalogue
    }
}
