// The global functions that Privivan.Blazor.Components' inputs call through IJSInProcessRuntime.
(function () {
    // The select whose list is open: its .NET reference, its id and its highlighted option.
    let active = null;
    const acceptedCharsHandlers = new Map();

    const field = id => document.querySelector(`[data-selectinput="${id}"]`);
    const datalist = id => document.querySelector(`[data-selectinputdatalist="${id}"]`);
    const options = id => datalist(id).querySelectorAll('.option');

    function highlight(index) {
        options(active.id).forEach((option, i) => option.classList.toggle('highlighted', i === index));
        active.index = index;
    }

    window.registerSelectInput = id => {
        field(id).addEventListener('keydown', e => {
            if (!active || active.id !== id) return;
            if (e.key === 'ArrowDown' || e.key === 'ArrowUp') {
                e.preventDefault();
                const last = options(id).length - 1;
                highlight(Math.max(0, Math.min(last, active.index + (e.key === 'ArrowDown' ? 1 : -1))));
            } else if (e.key === 'Enter' && active.index >= 0) {
                e.preventDefault();
                active.dotNetRef.invokeMethod('OnDataListEnterKey', active.index);
            }
        });
    };

    window.onInputSelectFocused = (dotNetRef, id, skipCssOverflow) => {
        active = { dotNetRef, id, index: -1 };
        highlight(-1);
        if (skipCssOverflow) {
            // A "fixed" list escapes its containers' overflow, so it is placed under the field here.
            const rect = field(id).getBoundingClientRect();
            Object.assign(datalist(id).style, { top: `${rect.bottom}px`, left: `${rect.left}px`, width: `${rect.width}px` });
        }
    };

    window.onInputSelectBlured = () => {
        if (!active) return;
        Object.assign(datalist(active.id).style, { top: '', left: '', width: '' });
        active = null;
    };

    window.onInputWithDataListMouseEnterItem = index => active && highlight(index);

    window.onInputWithDataListMouseLeaveItem = index => active && active.index === index && highlight(-1);

    window.blurInput = id => field(id)?.blur();

    // A typed or pasted character that is not in acceptedChars does not enter the field.
    window.registerInput = (element, acceptedChars) => {
        const handler = e => {
            if (e.data && [...e.data].some(c => !acceptedChars.includes(c))) e.preventDefault();
        };
        element.addEventListener('beforeinput', handler);
        acceptedCharsHandlers.set(element, handler);
    };

    window.unregisterInput = element => {
        if (!acceptedCharsHandlers.has(element)) return;
        element.removeEventListener('beforeinput', acceptedCharsHandlers.get(element));
        acceptedCharsHandlers.delete(element);
    };
})();
