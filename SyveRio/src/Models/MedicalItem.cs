/*
 * Describes one medical menu entry: id, name, flag, image, visit type, optional flow direction and
 * the page type to open.
 */
using System;
using System.Runtime.CompilerServices;
using Microsoft.Maui;
using SyveRio.Shared;

namespace SyveRio.Models
{
    public class MedicalItem
    { 
        public int Id { get; set; }
        public string Name { get; set; }
        public string Flag { get; set; }
        public string Image { get; set; }
        public VisitType VisitType { get; set; }
        public FlowDirection? FlowDirections { get; set; }
   
        public Type PageType { get; set; }

        int badge;
    }
}
