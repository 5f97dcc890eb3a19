// Client script of the grid's multi-column combo box cell: the drop-down shows a list of rows; choosing one puts its
// text into the cell's input. The script is loaded with every grid; the cell's markup names the list it opens.
var FpMultiColumnComboBox = {
    Select: function (input, text) {
        if (input) input.value = text;
    }
};
