/*
 * Pairs the time a vitals value was added with its text.
 */
using System;

namespace SyveRio.Models
{
    public class  ResultVitalsFromDoctorModel
    {
        public DateTime AddedOn { get; set;}
        public string Value { get; set;}
    }
}
