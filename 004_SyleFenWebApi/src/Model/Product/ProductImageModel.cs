/*
 * Lists product ids with an optional last image update time; ProductIds stays null unless set.
 */
using System;

namespace SyleFen.WebApi.Model.Product
{
    public class ProductImageModel
    {
        public int[] ProductIds { get; set; }
        public DateTime? LastImageUpdate { get; set; }
    }
}
