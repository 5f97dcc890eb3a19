// Client behavior of the grid's extender container (FpExtender.ContainerBehavior): it is attached to the container
// element of an extender cell's editor and gives the grid's script the editor input inside it ("<id>_input").
Type.registerNamespace("FpExtender");

FpExtender.ContainerBehavior = function (element) {
    FpExtender.ContainerBehavior.initializeBase(this, [element]);
};

FpExtender.ContainerBehavior.prototype = {
    initialize: function () {
        FpExtender.ContainerBehavior.callBaseMethod(this, "initialize");
    },

    dispose: function () {
        FpExtender.ContainerBehavior.callBaseMethod(this, "dispose");
    },

    get_input: function () {
        return $get(this.get_element().id + "_input");
    },

    get_value: function () {
        var input = this.get_input();
        return input ? input.value : null;
    },

    set_value: function (value) {
        var input = this.get_input();
        if (input) input.value = value;
    }
};

FpExtender.ContainerBehavior.registerClass("FpExtender.ContainerBehavior", Sys.UI.Behavior);
