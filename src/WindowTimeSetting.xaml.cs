/*
 * Edits a playlist item's weekday flags and its play date and time. The constructor fills the
 * hour, minute, month and year lists and selects the item's stored time, or the current time when
 * none is set. year_SelectionChanged rebuilds the day list to match the selected month and year.
 * Save writes both the days and the time to the item and closes with DialogResult true; Cancel
 * closes with false and leaves the item untouched.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Rozhlas.Objects;

namespace Rozhlas
{
    /// <summary>
    /// Interaction logic for WindowTimeSetting.xaml
    /// </summary>
    public partial class WindowTimeSetting : Window
    {
        private PlayListItem m_item = null;
        public WindowTimeSetting(PlayListItem item)
        {
            m_item = item;
            InitializeComponent();

            // d1 to d7 map Monday to Sunday, the same order in which btSave_Click passes them to
            // SetDays.
            d1.IsChecked = m_item.IsMonday;
            d2.IsChecked = m_item.IsTuesday;
            d3.IsChecked = m_item.IsWednesday;
            d4.IsChecked = m_item.IsThursday;
            d5.IsChecked = m_item.IsFriday;
            d6.IsChecked = m_item.IsSaturday;
            d7.IsChecked = m_item.IsSunday;


            // Hours and minutes are zero-padded strings whose list index equals their value, so
            // they are selected and read back by index.
            for (int i = 0;  i <= 23; i++)
            {
                hour.Items.Add(String.Format("{0:d2}", i));
            }
            for (int i = 0; i < 60; i++)
            {
                minute.Items.Add(String.Format("{0:d2}", i));
            }
            for (int i = 1; i <= 12; i++)
            {
                month.Items.Add(i);
            }
            DateTime now = DateTime.Now;
            // The year list starts at the stored year, or at the current year if no time is set,
            // and ends at the current year plus nine. For example, a stored time three years back
            // gives 13 entries.
            for (int i = (m_item.PlayTime == DateTime.MinValue ? now.Year : m_item.PlayTime.Year); i < now.Year + 10; i++)
            {
                year.Items.Add(i);
            }

            // DateTime.MinValue marks a time that has never been set.
            if (m_item.PlayTime != DateTime.MinValue)
            {
                hour.SelectedIndex = m_item.PlayTime.Hour;
                minute.SelectedIndex = m_item.PlayTime.Minute;
                year.SelectedItem = m_item.PlayTime.Year;
                month.SelectedItem = m_item.PlayTime.Month;
                // Only year_SelectionChanged fills the day list, and it needs both month and year
                // selected; here the year is selected while the month is still empty.
                day.SelectedItem = m_item.PlayTime.Day;
            }
            else
            {
                hour.SelectedIndex = now.Hour;
                minute.SelectedIndex = now.Minute;
                year.SelectedItem = now.Year;
                month.SelectedItem = now.Month;
                day.SelectedItem = now.Day;
            }
        }

        private List<int> GetDaysInMonth(Int32 month, Int32 year)
        {
            List<int> result = new List<int>();

            // Returns 1 up to the month's length; February of a leap year gives 1 to 29.
            for (int i = 1; i <= DateTime.DaysInMonth(year, month); i++)
            {
                result.Add(i);
            }

            return result;
        }
        private void btSave_Click(object sender, RoutedEventArgs e)
        {
            m_item.SetDays(new bool[] { (bool)d1.IsChecked, (bool)d2.IsChecked, (bool)d3.IsChecked, (bool)d4.IsChecked, (bool)d5.IsChecked, (bool)d6.IsChecked, (bool)d7.IsChecked });
            // Hour and minute come from the list indexes and seconds are always zero; the casts
            // require every combo box to have a selection and every day box to hold true or false.
            m_item.PlayTime = new DateTime((int)year.SelectedItem, (int)month.SelectedItem, (int)day.SelectedItem, hour.SelectedIndex, minute.SelectedIndex, 0);
            DialogResult = true;
            Close();
        }

        private void year_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (month.SelectedItem != null && year.SelectedItem != null)
            {
                List<int> days = GetDaysInMonth(Convert.ToInt32(month.SelectedItem), Convert.ToInt32(year.SelectedItem));
                // Keeps the previous day if it still exists in the new list. For example, day 31
                // moved to a 30-day month is not found, the index becomes -1, and the selection
                // falls back to day 1.
                object selected = day.SelectedItem;
                day.Items.Clear();
                foreach (int l in days)
                {
                    day.Items.Add(l);
                }
                day.SelectedItem = selected;
                if (day.SelectedIndex < 0)
                {
                    day.SelectedIndex = 0;
                }
            }
        }

        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
            Close();
        }
    }    
}
