/*
 * Edits a date and a time of day through a calendar and three hour, minute and second text boxes
 * with up/down buttons inside a popup, and keeps them in step with the two-way SelectedDateTime
 * property. Each calendar or box change runs GetSelectDateTime, which detaches the change
 * handlers, clamps the boxes, rebuilds SelectedDateTime and the display text, then reattaches the
 * handlers. The handlers are first attached in UserControl_Loaded, and _handlersAdded records
 * whether they are attached; a SelectedDateTime set from outside is copied into the calendar and
 * boxes only while it is true. The up/down buttons and the now button only write box text and
 * leave the rebuild to the change handlers.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using Ixvino.WPFUserControl.Commons;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// DatetimePicker.xaml 的交互逻辑
    /// </summary>
    public partial class DatetimePicker : UserControl
    {
        /// <summary>
        /// 按鈕數字
        /// </summary>
        enum ButtunNumber
        {
            /// <summary>
            /// The numbers only tell the six buttons apart in ModifyDateTime's equality checks; no
            /// other code here reads them.
            /// </summary>
            hourUp = 1,
            hourdown = 2,
            minuteUp = 3,
            minuteDown = 4,
            secondUp = 5,
            secondDown = 6

        }
        /// <summary>
        /// 選中的時間日期
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty =
            DependencyProperty.Register("SelectedDateTime", typeof(DateTime),
            typeof(DatetimePicker), new FrameworkPropertyMetadata(new DateTime(), FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, SelectedDateTimeChanged));

        /// <summary>
        /// Shows a value set from outside, such as by the bound source, in the calendar and the
        /// boxes; GetSelectDateTime sets it with the handlers detached and is skipped.
        /// </summary>
        private static void SelectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            DatetimePicker picker = (DatetimePicker)d;
            // False before UserControl_Loaded and while GetSelectDateTime runs, so a value set
            // before loading is picked up by UserControl_Loaded instead, and the value
            // GetSelectDateTime stores does not loop back here.
            if (picker._handlersAdded)
            {
                DateTime value = (DateTime)e.NewValue;
                // Detached first so the four writes below do not each start a rebuild;
                // GetSelectDateTime reattaches the handlers at its end.
                picker.RemoveTimeHandler();
                picker.dateCalendar.SelectedDate = value.Date;
                picker.hourTextBox.Text = value.Hour.ToString();
                picker.minuteTextBox.Text = value.Minute.ToString();
                picker.secondTextBox.Text = value.Second.ToString();
                // Normalizes the boxes and stores the value again, which keeps the same date and
                // time but drops any fraction of a second, because the rebuild works in whole
                // seconds.
                picker.GetSelectDateTime();
            }
        }

        /// <summary>
        /// 日曆與時間框的事件是否已加入
        /// </summary>
        private bool _handlersAdded;

        /// <summary>
        /// 選中的時間日期 
        /// </summary>
        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }
        /// <summary>
        /// 日期時間選擇器
        /// </summary>
        public DatetimePicker()
        {
            InitializeComponent();

        }
        /// <summary>
        /// 刪除事件
        /// </summary>
        private void RemoveTimeHandler()
        {
            // Removing with a new delegate to the same method detaches one matching handler added
            // earlier; if none is attached, nothing happens.
            dateCalendar.SelectedDatesChanged -= new EventHandler<SelectionChangedEventArgs>(dateCalendar_SelectedDatesChanged);

            hourTextBox.TextChanged -= new TextChangedEventHandler(hourTextBox_TextChanged);

            minuteTextBox.TextChanged -= new TextChangedEventHandler(minuteTextBox_TextChanged);

            secondTextBox.TextChanged -= new TextChangedEventHandler(secondTextBox_TextChanged);
            _handlersAdded = false;
        }


        /// <summary>
        /// 添加日期事件
        /// </summary>
        private void AddDateTimeHandler()
        {
            dateCalendar.SelectedDatesChanged += new EventHandler<SelectionChangedEventArgs>(dateCalendar_SelectedDatesChanged);
            hourTextBox.TextChanged += new TextChangedEventHandler(hourTextBox_TextChanged);
            minuteTextBox.TextChanged += new TextChangedEventHandler(minuteTextBox_TextChanged);
            secondTextBox.TextChanged += new TextChangedEventHandler(secondTextBox_TextChanged);
            // Each call adds every handler once more, so it is paired with RemoveTimeHandler to
            // keep a single subscription per event.
            _handlersAdded = true;
        }
        /// <summary>
        /// 獲取當前選取時間日期
        /// </summary>
        private void GetSelectDateTime()
        {
            // Detached so the calendar and box writes below do not raise SelectedDatesChanged or
            // TextChanged back into this method, and so SelectedDateTimeChanged sees
            // _handlersAdded false and ignores the value stored at the end.
            RemoveTimeHandler();

            DateTime date;

            if (dateCalendar.SelectedDate != null)
            {
                date = (DateTime)(dateCalendar.SelectedDate);
            }
            else
            {
                // With no date selected, today is selected and used; that selection change starts
                // no rebuild because the handlers are detached.
                date = (DateTime)(dateCalendar.SelectedDate = DateTime.Today);
            }

            byte hour, minute, second;

            // An empty box, or one holding a number above 255, fails the byte parse: the hour
            // counts as 0 and the box is cleared. Otherwise the hour is clamped to 0..23 and
            // written back without leading zeros, so "45" becomes "23" and "07" becomes "7".
            if (!byte.TryParse(hourTextBox.Text, out hour))
            {
                hour = 0;
                hourTextBox.Text = "";
            }
            else
            {
                if (hour <= 0)
                {
                    hour = 0;
                }
                else if (hour >= 23)
                {
                    hour = 23;
                }
                hourTextBox.Text = hour.ToString();
            }

            // Minutes follow the same rules with 59 as the top, so "75" becomes "59" and "300"
            // clears the box.
            if (!byte.TryParse(minuteTextBox.Text, out minute))
            {
                minute = 0;
                minuteTextBox.Text = "";
            }
            else
            {
                if (minute < 0)
                {
                    minute = 0;
                }
                else if (minute > 59)
                {
                    minute = 59;
                }
                minuteTextBox.Text = minute.ToString();
            }

            // Seconds are handled like minutes: 0 when the box is empty or unparsable, and at most
            // 59.
            if (!byte.TryParse(secondTextBox.Text, out second))
            {
                second = 0;
                secondTextBox.Text = "";
            }
            else
            {
                if (second < 0)
                {
                    second = 0;
                }
                else if (second > 59)
                {
                    second = 59;
                }
                secondTextBox.Text = second.ToString();
            }

            // The calendar date and the clamped parts are joined as year-month-day
            // hour:minute:second and parsed back into the date at whole seconds; for hour 9,
            // minute 5 and second 0 the time part reads "9:5:0".
            SelectedDateTime = DateTime.Parse(string.Format("{0}-{1}-{2} {3}:{4}:{5}", date.Year, date.Month, date.Day, hour, minute, second));
            // Shows the stored value in DateTime's default string form for the current culture.
            displayTextBox.Text = SelectedDateTime.ToString();
            // Reattached last, after every write above, so the next user edit or calendar click
            // starts a fresh rebuild.
            AddDateTimeHandler();

        }



        #region Event

        /// <summary>
        /// 選項改變 修改當前時間數字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dateCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            GetSelectDateTime();
        }
        /// <summary>
        /// 關閉界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void closeButton_Click(object sender, RoutedEventArgs e)
        {
            setPopup.IsOpen = false;
        }
        /// <summary>
        /// 釋放日曆的滑鼠捕獲
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dateCalendar_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A Calendar's CalendarItem can keep the mouse captured after a click; releasing it
            // lets the next click reach other controls directly.
            if (Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }
        /// <summary>
        /// 是否打開
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void setDateTimeButton_Click(object sender, RoutedEventArgs e)
        {
            // The same button both opens and closes the popup, while closeButton_Click only closes
            // it.
            setPopup.IsOpen = !setPopup.IsOpen;
        }

        /// <summary>
        /// 修改数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void secondTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Any box edit rebuilds the whole value from the calendar and all three boxes, not
            // only the part that changed.
            GetSelectDateTime();
        }
        /// <summary>
        /// 修改数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void minuteTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            GetSelectDateTime();
        }
        private void hourUpButton_Click(object sender, RoutedEventArgs e)
        {
            // The six buttons only change box text; that box's TextChanged handler then performs
            // the clamping and the rebuild.
            ModifyDateTime(ButtunNumber.hourUp);
        }

        private void hourDownButton_Click(object sender, RoutedEventArgs e)
        {
            ModifyDateTime(ButtunNumber.hourdown);
        }

        private void minuteUpButton_Click(object sender, RoutedEventArgs e)
        {
            ModifyDateTime(ButtunNumber.minuteUp);
        }

        private void minuteDownButton_Click(object sender, RoutedEventArgs e)
        {
            ModifyDateTime(ButtunNumber.minuteDown);
        }

        private void secondUpButton_Click(object sender, RoutedEventArgs e)
        {
            ModifyDateTime(ButtunNumber.secondUp);


        }

        private void secondDownButton_Click(object sender, RoutedEventArgs e)
        {
            ModifyDateTime(ButtunNumber.secondDown);
        }

        /// <summary>
        /// 修改当前时间
        /// </summary>
        /// <param name="buttunNumber"></param>
        private void ModifyDateTime(ButtunNumber buttunNumber)
        {
            // Each branch adds or subtracts one and wraps at the ends, so hour 23 up gives 0 and
            // minute 0 down gives 59. The result is written as two digits, and GetSelectDateTime
            // then rewrites it without the leading zero, so "05" shows as "5".
            if (buttunNumber == ButtunNumber.hourUp)
            {
                if (hourTextBox.Text != "")
                {
                    int hour = int.Parse(hourTextBox.Text);
                    hour = hour + 1;
                    if (hour <= 23)
                        hourTextBox.Text = hour.ToString("00");
                    else
                    {
                        hour = 0;
                        hourTextBox.Text = hour.ToString("00");
                    }
                }
                else
                {
                    // An empty hour box steps up to 1, while empty minute and second boxes step up
                    // to 0. Stepping down from empty gives 23 or 59.
                    hourTextBox.Text = "01";
                }
            }
            else if (buttunNumber == ButtunNumber.hourdown)
            {
                if (hourTextBox.Text != "")
                {
                    int hour = int.Parse(hourTextBox.Text);
                    hour = hour - 1;
                    if (hour >= 0)
                        hourTextBox.Text = hour.ToString("00");
                    else
                    {
                        hour = 23;
                        hourTextBox.Text = hour.ToString("00");
                    }
                }
                else
                {
                    hourTextBox.Text = "23";
                }
            }
            else if (buttunNumber == ButtunNumber.minuteUp)
            {
                if (minuteTextBox.Text != "")
                {
                    int minute = int.Parse(minuteTextBox.Text);
                    minute = minute + 1;
                    if (minute <= 59)
                        minuteTextBox.Text = minute.ToString("00");
                    else
                    {
                        minute = 0;
                        minuteTextBox.Text = minute.ToString("00");
                    }
                }
                else
                {
                    minuteTextBox.Text = "00";
                }
            }
            else if (buttunNumber == ButtunNumber.minuteDown)
            {
                if (minuteTextBox.Text != "")
                {
                    int minute = int.Parse(minuteTextBox.Text);
                    minute = minute - 1;
                    if (minute >= 0)
                        minuteTextBox.Text = minute.ToString("00");
                    else
                    {
                        minute = 59;
                        minuteTextBox.Text = minute.ToString("00");
                    }
                }
                else
                {
                    minuteTextBox.Text = "59";
                }
            }
            else if (buttunNumber == ButtunNumber.secondUp)
            {
                if (secondTextBox.Text != "")
                {
                    int second = int.Parse(secondTextBox.Text);
                    second = second + 1;
                    if (second <= 59)
                        secondTextBox.Text = second.ToString("00");
                    else
                    {
                        second = 0;
                        secondTextBox.Text = second.ToString("00");
                    }
                }
                else
                {
                    secondTextBox.Text = "00";
                }
            }
            else if (buttunNumber == ButtunNumber.secondDown)
            {
                if (secondTextBox.Text != "")
                {
                    int second = int.Parse(secondTextBox.Text);
                    second = second - 1;
                    if (second >= 0)
                        secondTextBox.Text = second.ToString("00");
                    else
                    {
                        second = 59;
                        secondTextBox.Text = second.ToString("00");
                    }
                }
                else
                {
                    secondTextBox.Text = "59";
                }
            }

        }
        /// <summary>
        /// 获取当前时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hourTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            GetSelectDateTime();
        }
        /// <summary>
        /// 輸入驗證文本框輸出只能為數字
        /// </summary>
        /// <param name="e"></param>
        private void CheckInput(TextCompositionEventArgs e)
        {
            // The pattern matches any run of non-digit characters. Marking the event handled stops
            // that typed text from entering the box, so a letter or a minus sign is blocked.
            Regex re = new Regex("[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }
        /// <summary>
        /// 輸入驗證文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void hourTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e);
        }
        /// <summary>
        /// 輸入驗證文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void minuteTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e);
        }
        /// <summary>
        /// 輸入驗證文本框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void secondTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e);
        }

        /// <summary>
        /// 獲取當前時間
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void getNowButton_Click(object sender, RoutedEventArgs e)
        {
            // The clock is read once, so the date and the three boxes show the same moment.
            DateTime now = DateTime.Now;
            // Selecting the date starts a rebuild with the boxes' old time; the three box writes
            // below each rebuild again, and after the last one every part matches the moment read
            // above.
            dateCalendar.SelectedDate = now;

            // Each box write raises its own rebuild.
            hourTextBox.Text = now.ToString("HH");
            minuteTextBox.Text = now.ToString("mm");
            secondTextBox.Text = now.ToString("ss");
        }

        #endregion
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // new DateTime() is the registered default, so a property that was never set or bound
            // starts at the current time. That assignment reaches SelectedDateTimeChanged while
            // _handlersAdded is still false, so it is ignored there.
            if (SelectedDateTime == new DateTime())
                SelectedDateTime = DateTime.Now;

            // The calendar and boxes are filled before the handlers are attached, so these writes
            // start no rebuild; the single GetSelectDateTime call below then normalizes them and
            // stores the value.
            dateCalendar.SelectedDate = SelectedDateTime.Date;
            hourTextBox.Text = SelectedDateTime.Hour.ToString();
            minuteTextBox.Text = SelectedDateTime.Minute.ToString();
            secondTextBox.Text = SelectedDateTime.Second.ToString();
            AddDateTimeHandler();
            GetSelectDateTime();
        }
    }
}
