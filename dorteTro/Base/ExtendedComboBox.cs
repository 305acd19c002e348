/*
 * A ComboBox that, when loaded outside the designer, fills itself from a semicolon-separated
 * TranslationItems list, translating each entry. It then re-selects the item whose text equals the
 * current value of its SelectedItem binding. The bound value is read before ItemsSource is
 * replaced, and matching is by string, so the bound value must hold the translated text.
 */
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System;
using System.Windows.Data;
using System.Reflection;

namespace dorteTro.Base
{
    public class ExtendedComboBox : ComboBox
    {
        public ExtendedComboBox()
            : base() 
        {
            this.Loaded += ExtendedComboBox_Loaded;
        }

        private void ExtendedComboBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (DesignerProperties.GetIsInDesignMode(this)) return;
            
            BindingExpression B = this.GetBindingExpression(Selector.SelectedItemProperty);

            object data = B != null ? B.DataItem : null;

            // Stays empty when there is no binding or the value is null, so only an item with
            // empty text can match.
            string current = "";

            if (data != null)
            {
                // Reads the bound value by reflection, one property per part of a dotted path; a
                // binding without a path is bound to the data item itself.
                object O = data;
                if (B.ParentBinding.Path != null && B.ParentBinding.Path.Path != "")
                    foreach (string name in B.ParentBinding.Path.Path.Split('.'))
                        if (O != null)
                            O = O.GetType().GetProperty(name).GetValue(O, null);
                if (O != null)
                {
                    current = O.ToString();

                }
            }

            Collection<string> items = new Collection<string>();

            // For "Yes;No" this builds two translated items; an empty string yields one empty
            // entry.
            foreach (string s in TranslationItems.Split(";".ToCharArray()))
            {

                items.Add(dorteTro.Tools.Translator.Translate(s, ""));
            }
            this.ItemsSource = items;


            // There is no break, so if several items share the text, the last one is selected;
            // with no match nothing is selected.
            foreach (string item in this.Items)
            {
                if (item == current)
                    this.SelectedItem = item;
            }
        }

        public static readonly DependencyProperty TranslationItemsProperty = DependencyProperty.Register("TranslationItems", typeof(string), typeof(ExtendedComboBox), null);
        public string TranslationItems
        {
            get { return (string)GetValue(TranslationItemsProperty); }
            set { SetValue(TranslationItemsProperty, value); }
        }


        
   
    }
}
