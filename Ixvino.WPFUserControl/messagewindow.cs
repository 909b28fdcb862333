/*
 * Shows a modal MessageView dialog and reports which button closed it. Each Show overload resets
 * the shared static results and builds a new window. It then sets the window's title, text and
 * button visibility, blocks in ShowDialog, and copies the window's Result into the static Result
 * before returning it. The two short overloads always show a lone OK button. The third picks
 * buttons from a MessageButton value and also sets the icon.
 */
using System.Windows;
using System.Windows.Controls;
using Ixvino.WPFUserControl;
using Ixvino.WPFUserControl.Commons;

namespace Ixvino.WPFUserControl
{
    /// <summary>
    /// Holds no instance state. Every member is static, so the two result properties are shared by
    /// all callers and keep the values of the most recent Show.
    /// </summary>
    public class MessageWindow
    {
        /// <summary>
        /// Null from the reset until ShowDialog returns, then the window's own dialog result.
        /// </summary>
        public static bool? DialogResult { get; private set; } //메세지 창의 대화상자 결과
        /// <summary>
        /// Cancel while a dialog is open, then the result MessageView reports.
        /// </summary>
        public static MessageResult Result { get; private set; } //결과 메세지
        //메서드를 오버로딩 형식 메세지 박스
        //메세지 박스를 호출할 때 선택적으로 캡션 텍스트, 단추 종류 및 시스템 메시지 박스에 있는 아이콘을 지정
        #region MessageWindow : show 
        #region MessageWindow : show 메세지(내용)       
        /// <summary>
        /// 메세지내용만 보여주는 창
        /// </summary>
        public static MessageResult Show(string messageText) //메세지내용
        {
            // Resetting before the window is built means a call that throws before ShowDialog
            // returns leaves Cancel and null instead of the previous call's values.
            Result = MessageResult.Cancel;
            DialogResult = null;
            MessageView messageWindow = new MessageView();
            // The title is empty because this overload takes no caption.
            messageWindow.Title = string.Empty;
            messageWindow.Message = messageText;

            messageWindow.OkButton.Visibility = Visibility.Visible;
            messageWindow.YesButton.Visibility = Visibility.Collapsed;//예
            messageWindow.NoButton.Visibility = Visibility.Collapsed; //아니오
            messageWindow.CancelButton.Visibility = Visibility.Collapsed;
            // ShowDialog blocks until the window closes, so the Result read next is final.
            DialogResult = messageWindow.ShowDialog();

            Result = messageWindow.Result;
            return Result;
        }
        #endregion
        #region MessageWindow : show 메세지내용, 제목(메시지 창의캡션)
        /// <summary>
        /// 메세지내용과 메세지 창의 캡션만 보여주는 창
        /// </summary>
        public static MessageResult Show(string messageText, string caption) //메세지내용, 메시지 창의캡션
        {
            Result = MessageResult.Cancel;
            DialogResult = null;
            MessageView messageWindow = new MessageView();
            messageWindow.Title = caption;
            messageWindow.Message = messageText;

            messageWindow.OkButton.Visibility = Visibility.Visible;
            messageWindow.YesButton.Visibility = Visibility.Collapsed;//예
            messageWindow.NoButton.Visibility = Visibility.Collapsed; //아니오
            messageWindow.CancelButton.Visibility = Visibility.Collapsed;

            DialogResult = messageWindow.ShowDialog();
            Result = messageWindow.Result;
            return Result;
        }
        #endregion
        //이 메시지 창에 표시되는 단추, 아이콘을 지정
        #region MessageWindow : show 버튼, 이미지 변경 메세지 내용, 제목, ...
        /// <summary>
        /// 사용자가 바꿀수있는 버튼과 이미지가 들은 메세지 창
        /// </summary>
        public static MessageResult Show(string messageText, string caption, MessageButton button, MessageImage icon)
        {
            Result = MessageResult.Cancel;
            DialogResult = null;
            MessageView messageWindow = new MessageView();
            messageWindow.Title = caption;
            messageWindow.Message = messageText;
            // Only this overload sets ImageType. The others leave the window's default image.
            messageWindow.ImageType = icon;

            switch (button)
            {
                case MessageButton.OK:
                    messageWindow.OkButton.Visibility = Visibility.Visible;
                    messageWindow.YesButton.Visibility = Visibility.Collapsed;//예
                    messageWindow.NoButton.Visibility = Visibility.Collapsed; //아니오
                    messageWindow.CancelButton.Visibility = Visibility.Collapsed; //취소
                    break;

                case MessageButton.OKCancel:
                    messageWindow.OkButton.Visibility = Visibility.Visible;
                    messageWindow.YesButton.Visibility = Visibility.Collapsed;//예
                    messageWindow.NoButton.Visibility = Visibility.Collapsed; //아니오
                    messageWindow.CancelButton.Visibility = Visibility.Visible; //취소
                    break;

                case MessageButton.YesNo:
                    messageWindow.OkButton.Visibility = Visibility.Collapsed;
                    messageWindow.YesButton.Visibility = Visibility.Visible;//예
                    messageWindow.NoButton.Visibility = Visibility.Visible; //아니오
                    messageWindow.CancelButton.Visibility = Visibility.Collapsed;
                    break;

                // Every MessageButton value other than OK, OKCancel and YesNo lands here and gets
                // Yes, No and Cancel together.
                default:
                    messageWindow.OkButton.Visibility = Visibility.Collapsed;
                    messageWindow.YesButton.Visibility = Visibility.Visible;//예
                    messageWindow.NoButton.Visibility = Visibility.Visible; //아니오
                    messageWindow.CancelButton.Visibility = Visibility.Visible;
                    break;
            }
            DialogResult = messageWindow.ShowDialog();
            Result = messageWindow.Result;
            return Result;
        }
        #endregion

        #endregion
    }

}
