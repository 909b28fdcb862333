using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Text.RegularExpressions;


namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// numericUpDown.xaml 的交互逻辑
    /// </summary>
    public partial class NumericUpDown : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// 当前用户控制值
        /// </summary>
        public static readonly DependencyProperty NumValueProperty =
                DependencyProperty.Register("NumValue", typeof(System.Int32), typeof(NumericUpDown), new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, NumValueChanged, CoerceNumValue));

        /// <summary>
        /// A value set through a binding or in XAML, which skips the CLR setter, is shown in the
        /// text box.
        /// </summary>
        private static void NumValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((NumericUpDown)d).txtNum.Text = e.NewValue.ToString();
        }

        /// <summary>
        /// Clamps every value to MiniNum and MaxiNum as the CLR setter does; MaxiNum wins when
        /// MiniNum is greater.
        /// </summary>
        private static object CoerceNumValue(DependencyObject d, object value)
        {
            NumericUpDown numericUpDown = (NumericUpDown)d;
            return Math.Min(numericUpDown.MaxiNum, Math.Max(numericUpDown.MiniNum, (int)value));
        }

        /// <summary>
        /// 每次更改的数量
        /// </summary>
        /// <remarks>
        /// 数量（值）更改相关的方法和事件的时间做的队列改变的数量，如在框中单击按钮默认是（1），也是可以设置更改的数量，
        /// </remarks>
        public static readonly DependencyProperty ValueProperty =
              DependencyProperty.Register("Value", typeof(System.Int32), typeof(NumericUpDown), new FrameworkPropertyMetadata(1));

        /// <summary>
        /// 当前的用户控制的最大值
        /// </summary>
        /// <remarks>
        /// 在用户控制作为初始化时值得，如果当前的最大值比MaxiNum<xref uid="" ><Name><![CDATA[ MaxiNum ]]></Name>
        /// </xref> 大且为否将设置最大值MaxiNum
        /// </remarks>
        public static readonly DependencyProperty MaxinumProperty =
            DependencyProperty.Register("MaxiNum", typeof(System.Int32), typeof(NumericUpDown), new FrameworkPropertyMetadata(10, (d, e) => d.CoerceValue(NumValueProperty)));
        /// <summary>
        /// 当前用户控制的最小值
        /// </summary>
        /// <remarks>
        /// 在创建用户控制的时候会判断当前用户值的最小值,如果小于MiniNum<xref uid="" ><Name><![CDATA[ MiniNum ]]></Name>
        /// </xref> 为是则当前值则为 <xref uid="" ><Name><![CDATA[ MiniNum ]]></Name>
        /// </xref>
        /// </remarks>
        public static readonly DependencyProperty MinimunProperty =
             DependencyProperty.Register("MiniNum", typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(0, (d, e) => d.CoerceValue(NumValueProperty)));
        /// <summary>
        /// 当前用户控制值
        /// </summary>
        /// <remarks>更改时NumValueProperty</remarks>
        public int NumValue
        {
            get
            {
                return (int)GetValue(NumValueProperty);
            }
            set
            {
                // A value at or above MaxiNum is clamped to MaxiNum; when MiniNum is greater than
                // MaxiNum, MaxiNum wins.
                if (value >= MaxiNum)
                    SetValue(NumValueProperty, MaxiNum);
                else if (value <= MiniNum)
                    SetValue(NumValueProperty, MiniNum);
                else
                    SetValue(NumValueProperty, value);

                // Writing the text raises txtNum_TextChanged, which sets NumValue again; this
                // stops once the text already matches.
                txtNum.Text = GetValue(NumValueProperty).ToString();

                // The sender is this control; its NumValue is the new value.
                if (OnChangedValue != null)
                    OnChangedValue(this, new EventArgs());
            }
        }
        /// <summary>
        /// 当前的用户控制的最大值
        /// </summary>
        public int MaxiNum
        {
            get { return (int)GetValue(MaxinumProperty); }
            set { SetValue(MaxinumProperty, value); }
        }
        /// <summary>
        /// 当前的用户控制的最小值
        /// </summary>
        public int MiniNum
        {
            get { return (int)GetValue(MinimunProperty); }
            set { SetValue(MinimunProperty, value); }
        }
        /// <summary>
        /// 每次更改的数量
        /// </summary>
        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
        #region OldEvent

        private double _maxinum = 10;
        private double _minimuin = 0;
        private double _value = 1;


        #endregion
        #region ViusalEvent
        /// <summary>
        /// Raised by this control alone, which holds its subscribers no longer than it lives.
        /// </summary>
        public event EventHandler OnChangedValue;//当当前号码改变者

        public delegate void ValueTextChanged(object sender, EventArgs e, String NumValue);
        public event ValueTextChanged ValueTextChangedCompleted;//当文本改变者
        #endregion
        public NumericUpDown()
        {
            InitializeComponent();
            //设置文本的当前值
            txtNum.Text = NumValue.ToString();
        }
        /// <summary>
        /// 增加当前值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdUp_Click(object sender, RoutedEventArgs e)
        {
            // 判断增加后的值是否超过最大值，如果超过则直接设置最大值
            if (NumValue + Value > this.MaxiNum)
            {
                // Clamping is done here as well as in the setter; an int overflow in NumValue +
                // Value would wrap and skip the check.
                NumValue = MaxiNum;
            }
            else
                NumValue = NumValue + Value; //设置增加后的值

        }
        /// <summary>
        /// 减少当前值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmdDown_Click(object sender, RoutedEventArgs e)
        {
            // 判断减少后的值是否小于最小值，如果小于则直接设置最小值
            if (NumValue - Value < this.MiniNum)
            {
                NumValue = MiniNum;
            }
            else
                NumValue = NumValue - Value; //修改值
        }

        private void txtNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // TextChanged can fire during InitializeComponent, before the txtNum field has been
            // assigned.
            if (txtNum == null)
                return;
            int value;
            // An empty box or an out-of-range number fails TryParse and the text is reset to the
            // current value.
            if (int.TryParse(txtNum.Text, out value))
            {
                NumValue = value;//得到输入数字后的值
                txtNum.Text = NumValue.ToString();
            }
            else
                txtNum.Text = NumValue.ToString();
            // Reports the normalised text, after clamping, not the text the user entered.
            if (ValueTextChangedCompleted != null)
            {
                ValueTextChangedCompleted(this, new EventArgs(), txtNum.Text);
            }

        }

        private void txtNum_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            CheckInput(e);
        }
        /// <summary>
        /// 输入验证
        /// </summary>
        /// <param name="e"></param>
        private void CheckInput(TextCompositionEventArgs e)
        {
            // A minus sign is let through when MiniNum allows negative values.
            Regex re = new Regex(MiniNum < 0 ? "[^0-9-]+" : "[^0-9]+");
            e.Handled = re.IsMatch(e.Text);
        }

        #region NotifyPropertyChanged
        /// <summary>
        /// 当属性值更改时发生
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 当前值改变影响属性更改
        /// </summary>
        /// <param name="propertyName"></param>
        protected void NotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }

        }
        #endregion
    }
}
