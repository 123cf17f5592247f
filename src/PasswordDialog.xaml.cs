using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PDXplorerDB
{
  /// <summary>
  /// Interaction logic for PasswordDialog.xaml
  /// </summary>
  public partial class PasswordDialog : Window
  {

    bool hasPassword;

    #region Dependent Properties

    internal bool HasPassword
    {
      get { return hasPassword; }
      set { hasPassword = value; NotifyPropertyChanged(); }
    }

    #endregion // Dependent Properties

    #region Construction

    public PasswordDialog(string startMessage, string startPassword)
    {
      InitializeComponent();

      this.HasPassword = false;
      // Showing the masked box first also gives it focus.
      ShowHiddenPassword(false);
      PasswordBox.Password = startPassword;
      // The start message must not be null. An empty one falls back to the rules text. This runs
      // after the password is set, so it replaces the changed-text message raised by that
      // assignment.
      StatusTextBlock.Text = startMessage.Length > 0 ? startMessage : TextUtilities.GetStringResource("PasswordRules", CaseStyle.SentenceCase);
      ShowStatusMessage(true);
    } // public PasswordDialog(string startMessage, string startPassword)

    #endregion // Construction

    #region Commands

    /// <summary>
    /// Reveals the hidden password when it is pressed.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void ShowPassword_PreviewMouseDown(object sender, MouseEventArgs e)
    {
      // The preview event fires on the press itself, so the password shows only while the button
      // is held down.
      ShowHiddenPassword(true);
    } // private void ShowPassword_PreviewMouseDown(object sender, MouseEventArgs e)

    /// <summary>
    /// Restores the password visiblity to hidden when the pressed button leaves the button.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void ShowPassword_MouseLeave(object sender, MouseEventArgs e)
    {
      ShowHiddenPassword(false);
    } // private void ShowPassword_MouseLeave(object sender, MouseEventArgs e)

    /// <summary>
    /// Restores the password visiblity to hidden when the pressed button is released.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void ShowPassword_PreviewMouseUp(object sender, MouseEventArgs e)
    {
      ShowHiddenPassword(false);
    } // private void ShowPassword_PreviewMouseUp(object sender, MouseEventArgs e)

    /// <summary>
    /// Switches visiblility between password hidden and password revealed.
    /// </summary>
    /// <param name="show">If true, shows the hidden password. If false, hides the plain password.</param>
    private void ShowHiddenPassword(bool show)
    {
      if (show)
      {
        // Hidden rather than Collapsed keeps both boxes taking up the same cell size.
        PasswordBox.Visibility = Visibility.Hidden;
        PasswordTextBox.Visibility = Visibility.Visible;
        // The plain copy is taken when the password is revealed. The text box is read-only, so it
        // cannot change meanwhile.
        PasswordTextBox.Text = PasswordBox.Password;
      }
      else
      {
        PasswordTextBox.Visibility = Visibility.Hidden;
        PasswordBox.Visibility = Visibility.Visible;
        PasswordBox.Focus();
      }
    } // private void ShowHiddenPassword(bool show)


    /// <summary>
    /// Updates the password state and the status message when the hidden password changes.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
    {
      // A usable password has at least four characters and no trailing space, so "abcd" counts but
      // "abc " does not. This runs on every change, including when the password is set from code.
      HasPassword = PasswordBox.Password.Length >= 4 && !PasswordBox.Password.EndsWith(" ");
      // Any edit replaces the start message or the rules text with the changed-text message.
      string ready = this.StatusTextBlock.Text = TextUtilities.GetStringResource("PasswordTextChanged", CaseStyle.SentenceCase);
      if (!this.StatusTextBlock.Text.Equals(ready)) this.StatusTextBlock.Text = ready;
    } // private void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)

    /// <summary>
    /// Clears the hidden password.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void ClearPassword_Click(object sender, RoutedEventArgs e)
    {
      PasswordBox.Clear ( );
      PasswordBox.Focus ( );
    } // private void ClearPassword_Click(object sender, RoutedEventArgs e)

    /// <summary>
    /// Copies the hidden password to the clipboard.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void Copy_Click(object sender, RoutedEventArgs e)
    {
      Clipboard.SetText(PasswordBox.Password, TextDataFormat.UnicodeText);
    } // private void Copy_Click(object sender, RoutedEventArgs e)

    /// <summary>
    /// Generates a random password for the hidden password box.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void MakePassword_Click(object sender, RoutedEventArgs e)
    {
      // The new password keeps the current length if it is at least four characters, otherwise it
      // uses 15. An 8-character password gives 8 new characters; an empty or 3-character one gives
      // 15.
      int passwordLength = PasswordBox.Password.Length >= 4 ? PasswordBox.Password.Length : 15;                 // Number of characters in the password string.
      const string letterCharacters  = "ABCDEFGHJKLMNPRTVWXY0123456789abcdefghijkmnpqrstvwxyz";                 // Large list of available characters.
      const string symbolCharacters = "~!@#%^&*+;=-[]()<>\\|/?";                                                // Large list of available characters.
      string chars = letterCharacters + symbolCharacters;                                                       // Large list of available characters.
      char[] randomPassword = new char[passwordLength];                                                         // New password.

      using (RandomNumberGenerator rand = RandomNumberGenerator.Create())                                       // Cryptographic random number generator.
      {
        byte[] randomBytes = new byte[4];
        for (int i = 0; i < passwordLength; i++)                                                                // Iteratively...
        {
          rand.GetBytes(randomBytes);
          // There are 75 characters (53 letters and digits plus 22 symbols). Each 4-byte value is
          // reduced modulo 75, so 1000 gives index 25, which is '5'.
          randomPassword[i] = chars[(int)(BitConverter.ToUInt32(randomBytes, 0) % (uint)chars.Length)];        // Append a random character to the hidden password string.
        }
      }

      // No character in the set is a space, so the result always meets the HasPassword rule once
      // PasswordChanged runs.
      PasswordBox.Password = new string(randomPassword);                                                        // Store the new random password.
    } // private void MakePassword_Click(object sender, RoutedEventArgs e)

    /// <summary>
    /// Paste the existing clipboard string to the hidden password if the string is valid.
    /// </summary>
    /// <param name="sender">Not used.</param>
    /// <param name="e">Not used.</param>
    private void Paste_Click(object sender, RoutedEventArgs e)
    {
      string testText = Clipboard.GetText();                                                              // Gets the current clipboard text.
      // Control characters and non-breaking spaces are removed only so the text can be compared.
      // Clipboard text containing any of them is rejected, not cleaned.
      string uncontrolledText = new string(testText.Where(c => !Char.IsControl(c) && !c.Equals('\xA0')).ToArray());

      // The pasted text must also be non-empty and no longer than MaxLength.
      if (testText.Equals(uncontrolledText) && testText.Length > 0 && testText.Length <= PasswordBox.MaxLength)
        {
        PasswordBox.Password = testText;
        ShowStatusMessage(false);
      }
      else
        ShowStatusMessage(true);
    } // private void Paste_Click(object sender, RoutedEventArgs e)

    /// <summary>
    /// Hide or show a secondary status message.
    /// </summary>
    /// <param name="show">If true, shows the status message. If false, hides it.</param>
    private void ShowStatusMessage(bool show)
    {
      this.StatusTextBlock.Visibility = show ? Visibility.Visible : Visibility.Hidden;
    } // private void ShowStatusMessage(bool show)

    private void AcceptPassword_Click(object sender, RoutedEventArgs e)
    {
      // Setting DialogResult closes the dialog. Cancel returns false through IsCancel.
      this.DialogResult = true;
    } // private void AcceptPassword_Click(object sender, RoutedEventArgs e)

		#endregion // Commands

		#region Property Change Notification

		public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Raises the PropertyChanged event.
    /// </summary>
    /// <param name="propertyName">Required. The name of the property whose value changed.</param>
    public void NotifyPropertyChanged ([CallerMemberName] String propertyName = "")
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    } // public void NotifyPropertyChanged ([CallerMemberName] String propertyName = "")

    #endregion // Property Change Notification
  } // public partial class PasswordDialog
} // namespace PDXplorerDB
