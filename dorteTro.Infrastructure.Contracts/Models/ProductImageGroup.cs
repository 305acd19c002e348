/*
 * Gathers product images under a header for one order position. Most commands take that position
 * as their argument, while ChangeSurfaceCommand takes the whole group together with its surface
 * list and selection. No constructor sets anything, so Items, Surfaces and every command start
 * null, and SurfaceVisibility starts as Visible, the enum's zero value.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using Microsoft.Practices.Prism.Commands;
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProductImageGroup: BaseClass
    {
        public string HeaderText {get;set;}
        public List<ProductImage> Items { get; set; }
        public DelegateCommand<OrderPositionModel> SelectAllCommand { get; set; }
        public DelegateCommand<OrderPositionModel> SelectNoneCommand { get; set; }
        public DelegateCommand<OrderPositionModel> EditCommand { get; set; }
        public DelegateCommand<OrderPositionModel> DeleteCommand { get; set; }
        public DelegateCommand<ProductImageGroup> ChangeSurfaceCommand { get; set; }
        public DelegateCommand<OrderPositionModel> ProductAmountCommand { get; set; }
        public OrderPositionModel Position {get;set;}
        public string SelectedSurface { get; set; }
        public List<String> Surfaces { get; set; }
        public Visibility SurfaceVisibility { get; set; }
    }
}
