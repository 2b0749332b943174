/*
 * Holds four editable project dates. Three of them start at a shared static default, and the
 * acceptance date starts ten years after it.
 */
using System;

namespace Inventory.View.Orders.Models
{
    public class CommonDates
    {
        public static DateTime Birthday123cad = new DateTime(2002, 4, 1);
        public DateTime Ausfuehrungsbeginn { get; set; } = Birthday123cad;
        public DateTime Ausfuehrungsende { get; set; } = Birthday123cad;
        public DateTime Abnahmedatum { get; set; } = Birthday123cad.AddYears(10);
        public DateTime Gewaehrleistungsende { get; set; } = Birthday123cad;
    }
}
