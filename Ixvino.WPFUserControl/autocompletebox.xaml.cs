using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// UserControl XAML을 일반작업창에서 실행하기위한 클래스
    /// </summary>

    public partial class autocompletebox : System.Windows.Controls.UserControl //UI 작업창을 상속받음
    {
        /* 로직 설명
         * tbxAuto_TextChanged 사용자의 키보팅에 따라 자동완성 단어리스트 생성
         * AutoTextBoxChangedevent 이벤트로 부모에게 텍스트 전송
         * lbxSuggestion_SelectionChanged 에서 리스트를 다시 불러올경우를 대비하여 
         * tbxAuto_TextChanged 호출하지 않도록 설정
         */
        //전역 매개변수 선언 /자동완성 기능의 대한 체인이벤트 선언
        public delegate void AutoTextBoxChanged(object sender, EventArgs e, string text);
        /// <summary>
        /// 대리자 이벤트 리스너 형식
        /// </summary>
        //누가 닉네임의 리스트를 만들어 넣어주면 자동적으로 리스트에 저장하여
        //키보팅에 다른 자동완성 기능을 가져온다.
        public event AutoTextBoxChanged AutoTextBoxChangedevent;
        /// <summary>
        /// Holds the candidate list that every text change is matched against; null means no
        /// suggestions are ever shown.
        /// </summary>
        private List<string> nameListValue;//텍스트 자동완성값을 저장할 텍스트 변수
       
        /// <summary>
        /// The setter stores the reference as given, so a change made to the list later is seen on
        /// the next keystroke.
        /// </summary>
        public List<string> NameList
        {
            get
            {
                return nameListValue;
            }

            set
            {
                nameListValue = value;
            }
        }
        #region autocompletebox : 생성자 , InitializeComponent : 생성자
        public autocompletebox() //기본 생성자
        {
            InitializeComponent(); //콤포넌트 초기화 자동생성 , 구성요소(컨트롤)의  InitializeComponent 함수
            tbxAuto.TextChanged += new TextChangedEventHandler(tbxAuto_TextChanged);         
            
        }
        #endregion

        /// <summary>
        /// Rebuilds the suggestion list on each text change; an empty box or no prefix match hides
        /// and clears the list box.
        /// </summary>
        private void tbxAuto_TextChanged(object sender, TextChangedEventArgs e) //키보팅 사용자 입력시
        {    
            string key = tbxAuto.Text;
            List<string> sugges = new List<string>();
            sugges.Clear();
            if (nameListValue != null)
            {
                foreach (string names in nameListValue)
                {
                    //아무것도 없느데 자동완성 목록을 보여주는 요류 수정
                    if (!string.IsNullOrEmpty(tbxAuto.Text))
                    {
                        // The match is case-sensitive and culture-sensitive prefix matching, so
                        // "ab" does not match "Abc".
                        if (names.StartsWith(key))//names값중 key로 시작하면 리스트에 추가
                        {
                            sugges.Add(names); //닉네임 리스트에서찾은 닉네임 merge 
                        }
                    }
                }
            }
            if (sugges.Count > 0) //리스트에 값이 있을 경우
            {
                lbxSuggestion.ItemsSource = sugges; //자동완성 리스트에 값 추가후 보여줌
                lbxSuggestion.Visibility = System.Windows.Visibility.Visible;//자동완성 리스트 보여줌
            }
            else if(tbxAuto.Text.Equals(""))//들어갈 닉네임이 없고 텍스트박스에 아무 값도 없을경우
            {
                lbxSuggestion.Visibility = System.Windows.Visibility.Collapsed; //자동완성 리스트 숨김
                lbxSuggestion.ItemsSource = null;                 
            }
            else //들어갈 닉네임이 없을 경우
            {
                lbxSuggestion.Visibility = System.Windows.Visibility.Collapsed; //자동완성 리스트 숨김
                lbxSuggestion.ItemsSource = null;                 
            }
        }

        private void lbxSuggestion_SelectionChanged(object sender, SelectionChangedEventArgs e)//자동완성 보여진 리스트에서 사용자가 선택해서 변경될때
        {
            // Clearing ItemsSource in the filter also raises SelectionChanged; this check keeps
            // that clear from collapsing the list or raising the event.
            if (lbxSuggestion.ItemsSource != null)
            {
                lbxSuggestion.Visibility = System.Windows.Visibility.Collapsed;//자동완성 리스트 숨김
                // The handler is detached before writing the chosen text, or the write would rerun
                // the filter and reopen the list with the single picked entry.
                tbxAuto.TextChanged -= new TextChangedEventHandler(tbxAuto_TextChanged);//자동완성 리스트 선택했는데 리스트가 다시 보여지는 것을 방지하기 위해 아예 이벤트 핸들러 빼기
                if (lbxSuggestion.SelectedIndex != -1)
                {
                    tbxAuto.Text = lbxSuggestion.SelectedItem.ToString();//선택한 리스트를 텍스트박스에 전송함
                }                
                // Reattached at once so later typing filters again; the handler must be added only
                // once here or it would run twice per keystroke.
                tbxAuto.TextChanged += new TextChangedEventHandler(tbxAuto_TextChanged);
                // The parent is told the final text even when nothing is selected, in which case
                // the text is left unchanged.
                if (AutoTextBoxChangedevent != null)
                    AutoTextBoxChangedevent(this, new EventArgs(), tbxAuto.Text);//자식=>부모로 체인이벤트 호출                          
            }            
        }     
    }
}
