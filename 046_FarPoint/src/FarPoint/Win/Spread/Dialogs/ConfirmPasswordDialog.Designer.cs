namespace FarPoint.Win.Spread.Dialogs
{
    partial class ConfirmPasswordDialog
    {
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpia los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">
        /// <c>true</c> si se deben eliminar los recursos administrados; de lo contrario, false.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region código generado por el Diseñador de componentes

        /// <summary>
        /// Método necesario para admitir el Diseñador. No se puede modificar
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.tblMainLayout.SuspendLayout();
            // 
            // TextInputInputBox
            // 
            this.TextInputInputBox.PasswordChar = '*';
            this.TextInputInputBox.Width = 288;
            // 
            // TextInputPrompt
            // 
            this.TextInputPrompt.Text = "&Reenter password to proceed.";
            // 
            // ConfirmPasswordDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Name = "ConfirmPasswordDialog";
            this.tblMainLayout.ResumeLayout(false);
            this.tblMainLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
	#endregion
     }
}
