/*
 * Pairs a date with a text value for one reason entry.
 */
using System;

namespace SyveRio.Models
{
    public class ModelReason
    {
        public DateTime Date { get; set; }
        public string Value { get; set; }
    } 
}
